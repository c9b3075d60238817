/*
 * Holds the view layer's shared constants and small helpers. These are a palette that turns colour
 * ids into alpha, red, green and blue floats for a WindowBase, sprite source rectangles given as
 * U, V, W and H, grade letters and placeholder strings, time-based interpolation curves and a
 * shared random generator. A colour request goes through Color.SetCol or Color.SetRankCol, which
 * translate their argument to a palette index. SIView.GetCol4 then builds a fresh four-element
 * array for that index, and its values are copied into the ColorA, ColorR, ColorG and ColorB
 * properties of the target window. Number.SetRankStarUV writes a sprite rectangle and a centred
 * quad into a WindowBase in the same way. Most fields are static readonly and set by their
 * initialisers, while MatCenter and four of Archibment's nested classes use plain static fields
 * that any code can reassign.
 */
using System;
using Rat;
using Rat.Wnd;

namespace Marine.View
{
    /// <summary>
    /// Has no instance members of its own: every value and helper lives in a nested class and is
    /// reached through a qualified name such as VSDefs.Color.SetCol.
    /// </summary>
    public class VSDefs
    {
        /// <summary>
        /// Entry point for tinting windows: both methods end by copying a GetCol4 result into dest,
        /// so callers never handle the float array themselves.
        /// </summary>
        public class Color
        {
            /// <summary>
            /// These values are not GetCol4 indices themselves, so SetCol has to translate them. A
            /// member added here without a matching case in SetCol keeps conv_id at 0 and silently
            /// gets the ColA colour.
            /// </summary>
            public enum COL_ID
            {
                /// <summary>
                /// BLACK is pinned to 0 and each later member takes the previous value plus one, so
                /// GRAY is 7, RANK1 is 8 and RANK7 is 14.
                /// </summary>
                BLACK=0
                ,WHITE
                ,RED
                ,GREEN
                ,BASE_BLUE
                ,LITE_BLUE
                ,DARK_BLUE
                ,GRAY
                ,RANK1
                ,RANK2
                ,RANK3
                ,RANK4
                ,RANK5
                ,RANK6
                ,RANK7
            }

            /// <summary>
            /// Maps id to a palette index, fetches that colour and writes all four channels to
            /// dest. dest must be non-null, because its properties are set without a check.
            /// Example: GREEN picks index 4, GetCol4 returns {1, 0, 1, 0}, and dest ends with alpha
            /// 1, red 0, green 1 and blue 0.
            /// </summary>
            public static void SetCol(WindowBase dest, COL_ID id)
            {
                // converter to SIView.GetCol4 index
                int conv_id = 0;
                // An id outside the enum, for example (COL_ID)99 produced by a cast, matches no
                // case. conv_id then stays at its initial 0, so the window gets the ColA colour
                // instead of raising an error.
                switch (id)
                {
                    case COL_ID.BLACK:
                        conv_id = 7;    // black
                        break;
                    case COL_ID.WHITE:
                        conv_id = 6;    // white
                        break;
                    case COL_ID.RED:
                        conv_id = 5;    // error
                        break;
                    case COL_ID.GREEN:
                        conv_id = 4;    // cursor
                        break;
                    case COL_ID.BASE_BLUE:
                        conv_id = 1;    // ColB
                        break;
                    case COL_ID.LITE_BLUE:
                        conv_id = 0;    // ColA
                        break;
                    case COL_ID.DARK_BLUE:
                        conv_id = 2;    // ColC
                        break;
                    // GRAY is the only member routed to index 10. Indices 3, 8 and 9 are not
                    // produced by any COL_ID, so they can only be reached by calling GetCol4
                    // directly.
                    case COL_ID.GRAY:
                        conv_id = 10;   // disable home marker
                        break;
                    // RANK1 to RANK7 map to the consecutive indices 11 to 17, the same range
                    // SetRankCol produces. SetCol(dest, COL_ID.RANK3) and SetRankCol(dest, 3)
                    // therefore give the same colour, index 13.
                    case COL_ID.RANK1:
                        conv_id = 11;
                        break;
                    case COL_ID.RANK2:
                        conv_id = 12;
                        break;
                    case COL_ID.RANK3:
                        conv_id = 13;
                        break;
                    case COL_ID.RANK4:
                        conv_id = 14;
                        break;
                    case COL_ID.RANK5:
                        conv_id = 15;
                        break;
                    case COL_ID.RANK6:
                        conv_id = 16;
                        break;
                    case COL_ID.RANK7:
                        conv_id = 17;
                        break;
                }
                // Set
                float[] col = SIView.GetCol4(conv_id);
                // GetCol4 packs alpha first, so element 0 goes to ColorA and elements 1 to 3 go to
                // red, green and blue. Changing this order would put channels into the wrong
                // properties.
                dest.ColorA = col[0];
                dest.ColorR = col[1];
                dest.ColorG = col[2];
                dest.ColorB = col[3];
            }

            /// <summary>
            /// Takes a plain rank number rather than a COL_ID and offsets it by 10 into the rank
            /// slots of GetCol4. Example: id 4 becomes 14 and gets ColRank4, while id 9 becomes 19
            /// and is capped to 17, giving ColRank7.
            /// </summary>
            public static void SetRankCol(WindowBase dest, int id)
            {
                id += 10;
                // A rank of 0 or below ends up at 10 or less and is sent to index 0, the ColA
                // colour, not to index 10. Example: id 0 becomes 10 here and is then reset to 0.
                if (id <= 10)
                {
                    id = 0;
                }
                else if (id > 17)
                {
                    // Capping at 17 means every rank from 8 upward shows the ColRank7 colour.
                    id = 17;
                }

                // Same channel copy as SetCol. GetCol4 allocates a new array on each call, so
                // writing to col here does not change the palette.
                float[] col = SIView.GetCol4(id);
                dest.ColorA = col[0];
                dest.ColorR = col[1];
                dest.ColorG = col[2];
                dest.ColorB = col[3];
            }
        }

        /// <summary>
        /// Owns the palette: each nested Col class holds the channels of one entry, and GetCol4 is
        /// the only lookup that turns an index into an alpha, red, green, blue array.
        /// </summary>
        public class SIView
        {
            /// <summary>
            /// Allocates a new four-float array on every call and fills it as {A, R, G, B} for
            /// indices 0 to 17. An index outside 0..17 matches no case and returns the array as
            /// allocated.
            /// </summary>
            public static float[] GetCol4(int idx)
            {
                // new float[4] zero-fills every slot, so an unknown index comes back as {0, 0, 0,
                // 0}: alpha 0 with black channels.
                float[] ret = new float[4];
                switch (idx)
                {
                    case 0:     // ColA
                        // ColA, ColB, ColC, ColCursor and ColError declare no alpha field, so
                        // their cases hard-code alpha 1. Every other case reads A from its class.
                        ret[0] = 1;
                        ret[1] = ColA.R;
                        ret[2] = ColA.G;
                        ret[3] = ColA.B;
                        break;
                    case 1:     // ColB
                        ret[0] = 1;
                        ret[1] = ColB.R;
                        ret[2] = ColB.G;
                        ret[3] = ColB.B;
                        break;
                    case 2:     // ColC
                        ret[0] = 1;
                        ret[1] = ColC.R;
                        ret[2] = ColC.G;
                        ret[3] = ColC.B;
                        break;
                    case 3:     // ColD
                        // ColD is the only palette entry whose alpha is below 1. It reads 0.5 from
                        // its class, while every other entry reads or is given 1.
                        ret[0] = ColD.A;
                        ret[1] = ColD.R;
                        ret[2] = ColD.G;
                        ret[3] = ColD.B;
                        break;
                    case 4:     // cursor
                        ret[0] = 1;
                        ret[1] = ColCursor.R;
                        ret[2] = ColCursor.G;
                        ret[3] = ColCursor.B;
                        break;
                    case 5:     // error
                        ret[0] = 1;
                        ret[1] = ColError.R;
                        ret[2] = ColError.G;
                        ret[3] = ColError.B;
                        break;
                    case 6:     // white
                        ret[0] = ColWhite.A;
                        ret[1] = ColWhite.R;
                        ret[2] = ColWhite.G;
                        ret[3] = ColWhite.B;
                        break;
                    case 7:     // black
                        ret[0] = ColBlack.A;
                        ret[1] = ColBlack.R;
                        ret[2] = ColBlack.G;
                        ret[3] = ColBlack.B;
                        break;
                    // Indices 8 and 9 have no label and read ColDarkBlue and ColMusicLite.
                    // ColDarkBlue is a different entry from COL_ID.DARK_BLUE, which SetCol sends
                    // to index 2, the ColC values.
                    case 8:
                        ret[0] = ColDarkBlue.A;
                        ret[1] = ColDarkBlue.R;
                        ret[2] = ColDarkBlue.G;
                        ret[3] = ColDarkBlue.B;
                        break;
                    case 9:
                        ret[0] = ColMusicLite.A;
                        ret[1] = ColMusicLite.R;
                        ret[2] = ColMusicLite.G;
                        ret[3] = ColMusicLite.B;
                        break;
                    case 10:    // disable home marker
                        ret[0] = DisableHomeMarker.A;
                        ret[1] = DisableHomeMarker.R;
                        ret[2] = DisableHomeMarker.G;
                        ret[3] = DisableHomeMarker.B;
                        break;
                    case 11:
                        ret[0] = ColRank1.A;
                        ret[1] = ColRank1.R;
                        ret[2] = ColRank1.G;
                        ret[3] = ColRank1.B;
                        break;
                    case 12:
                        ret[0] = ColRank2.A;
                        ret[1] = ColRank2.R;
                        ret[2] = ColRank2.G;
                        ret[3] = ColRank2.B;
                        break;
                    case 13:
                        ret[0] = ColRank3.A;
                        ret[1] = ColRank3.R;
                        ret[2] = ColRank3.G;
                        ret[3] = ColRank3.B;
                        break;
                    case 14:
                        ret[0] = ColRank4.A;
                        ret[1] = ColRank4.R;
                        ret[2] = ColRank4.G;
                        ret[3] = ColRank4.B;
                        break;
                    case 15:
                        ret[0] = ColRank5.A;
                        ret[1] = ColRank5.R;
                        ret[2] = ColRank5.G;
                        ret[3] = ColRank5.B;
                        break;
                    case 16:
                        ret[0] = ColRank6.A;
                        ret[1] = ColRank6.R;
                        ret[2] = ColRank6.G;
                        ret[3] = ColRank6.B;
                        break;
                    case 17:
                        ret[0] = ColRank7.A;
                        ret[1] = ColRank7.R;
                        ret[2] = ColRank7.G;
                        ret[3] = ColRank7.B;
                        break;

                }
                // The caller owns the returned array; GetCol4 keeps no reference to it.
                return ret;
            }

            /// <summary>
            /// Channels are stored as floats from 0 to 1, made by dividing a byte value by 255.0f.
            /// Example: 0x85 is 133, so G is about 0.522, and 0xCF is 207, so B is about 0.812.
            /// </summary>
            public class ColA
            {
                public static readonly float R = 0;
                /// <summary>
                /// The 255.0f divisor makes this a float division. With an integer 255, every byte
                /// below 255 would truncate to 0.
                /// </summary>
                public static readonly float G = 0x85 / 255.0f;
                public static readonly float B = 0xCF / 255.0f;
            }

            public class ColB
            {
                public static readonly float R = 0;
                public static readonly float G = 0x6C / 255.0f;
                public static readonly float B = 0xAE / 255.0f;
            }

            public class ColC
            {
                public static readonly float R = 0;
                public static readonly float G = 0x4E / 255.0f;
                public static readonly float B = 0x90 / 255.0f;
            }

            /// <summary>
            /// Has the same R, G and B bytes as ColB (0, 0x6C, 0xAE) but adds alpha 0.5, making
            /// index 3 a half-alpha copy of index 1.
            /// </summary>
            public class ColD
            {
                public static readonly float A = 0.5f;
                public static readonly float R = 0;
                public static readonly float G = 0x6C / 255.0f;
                public static readonly float B = 0xAE / 255.0f;
            }

            /// <summary>
            /// Uses whole channel values rather than byte fractions: R 0, G 1, B 0. Alpha is
            /// supplied as 1 by GetCol4.
            /// </summary>
            public class ColCursor
            {
                public static readonly float R = 0;
                public static readonly float G = 1;
                public static readonly float B = 0;
            }

            public class ColError
            {
                public static readonly float R = 1;
                public static readonly float G = 0;
                public static readonly float B = 0;
            }

            public class ColWhite
            {
                public static readonly float A = 1;
                public static readonly float R = 1;
                public static readonly float G = 1;
                public static readonly float B = 1;
            }

            public class ColBlack
            {
                public static readonly float A = 1;
                public static readonly float R = 0;
                public static readonly float G = 0;
                public static readonly float B = 0;
            }

            public class ColDarkBlue
            {
                public static readonly float A = 1;
                public static readonly float R = 0;
                public static readonly float G = 0x23 / 255.0f;
                public static readonly float B = 0x6C / 255.0f;
            }

            public class ColMusicLite
            {
                public static readonly float A = 1;
                public static readonly float R = 0x4A / 255.0f;
                public static readonly float G = 0xB1 / 255.0f;
                public static readonly float B = 0xF0 / 255.0f;
            }

            /// <summary>
            /// All three channels are 0xD0 (208), so each is about 0.816, an equal-channel gray.
            /// This is the entry COL_ID.GRAY resolves to, through index 10.
            /// </summary>
            public class DisableHomeMarker
            {
                public static readonly float A = 1;
                public static readonly float R = 0xD0 / 255.0f;
                public static readonly float G = 0xD0 / 255.0f;
                public static readonly float B = 0xD0 / 255.0f;
            }

            /// <summary>
            /// ColRank1 to ColRank7 fill GetCol4 indices 11 to 17 in order. They are reached
            /// through SetRankCol with 1 to 7 or through the RANK1 to RANK7 members of COL_ID.
            /// </summary>
            public class ColRank1
            {
                public static readonly float A = 1;
                public static readonly float R = 0x7f / 255.0f;
                public static readonly float G = 0xaa / 255.0f;
                public static readonly float B = 0xf8 / 255.0f;
            }

            public class ColRank2
            {
                public static readonly float A = 1;
                public static readonly float R = 0x5f / 255.0f;
                public static readonly float G = 0xdb / 255.0f;
                public static readonly float B = 0xee / 255.0f;
            }

            public class ColRank3
            {
                public static readonly float A = 1;
                public static readonly float R = 0x7f / 255.0f;
                public static readonly float G = 0xf8 / 255.0f;
                public static readonly float B = 0xc0 / 255.0f;
            }

            public class ColRank4
            {
                public static readonly float A = 1;
                public static readonly float R = 0xe6 / 255.0f;
                public static readonly float G = 0xe5 / 255.0f;
                public static readonly float B = 0x53 / 255.0f;
            }

            public class ColRank5
            {
                public static readonly float A = 1;
                public static readonly float R = 0xff / 255.0f;
                public static readonly float G = 0xba / 255.0f;
                public static readonly float B = 0x40 / 255.0f;
            }

            public class ColRank6
            {
                public static readonly float A = 1;
                public static readonly float R = 0xff / 255.0f;
                public static readonly float G = 0x79 / 255.0f;
                public static readonly float B = 0x99 / 255.0f;
            }

            public class ColRank7
            {
                public static readonly float A = 1;
                public static readonly float R = 0xc7 / 255.0f;
                public static readonly float G = 0x51 / 255.0f;
                public static readonly float B = 0xf8 / 255.0f;
            }

        }

        /// <summary>
        /// The rectangle classes from here on share one pattern. U and V are the source origin and
        /// W and H the source size, in the units that WindowBase.SpriteU, SpriteV, UWidth and
        /// VWidth take, as SetRankStarUV shows by assigning them directly.
        /// </summary>
        public class ItemBase
        {
            public static readonly float U = 421;
            public static readonly float V = 136;
            public static readonly float W = 90;
            public static readonly float H = 65;
        }

        public class MatSide
        {
            public static readonly float U = 455;
            public static readonly float V = 1;
            public static readonly float W = 56;
            public static readonly float H = 134;
        }

        /// <summary>
        /// Unlike the readonly rectangles, these four fields are plain static. Any code can
        /// reassign them at runtime, and every later reader sees the new values.
        /// </summary>
        public class MatCenter
        {
            public static float U = 477;
            public static float V = 82;
            public static float W = 30;
            public static float H = 45;
        }

        public class Arrow
        {
            public static readonly float U = 407;
            public static readonly float V = 203;
            public static readonly float W = 103;
            public static readonly float H = 101;
        }

        /// <summary>
        /// Symbol rectangles that mostly share V 376 and H 36. Parsent, Minus, Kg, Cross and Base
        /// start at U 22, 57, 92, 127 and 162, each one 35-wide cell after the previous.
        /// </summary>
        public class Number
        {
            public class Base
            {
                public static readonly float U = 162;
                public static readonly float V = 376;
                public static readonly float W = 35;
                public static readonly float H = 36;
            }
            public class Cross
            {
                public static readonly float U = 127;
                public static readonly float V = 376;
                public static readonly float W = 35;
                public static readonly float H = 36;
            }
            public class LCom
            {
                public static readonly float U = 164;
                public static readonly float V = 376;
                public static readonly float W = 29;
                public static readonly float H = 36;
            }
            public class RCom
            {
                public static readonly float U = 135;
                public static readonly float V = 376;
                public static readonly float W = 29;
                public static readonly float H = 36;
            }
            public class Kg
            {
                public static readonly float U = 92;
                public static readonly float V = 376;
                public static readonly float W = 35;
                public static readonly float H = 36;
            }
            public class Minus
            {
                public static readonly float U = 57;
                public static readonly float V = 376;
                public static readonly float W = 35;
                public static readonly float H = 36;
            }
            public class Parsent
            {
                public static readonly float U = 22;
                public static readonly float V = 376;
                public static readonly float W = 35;
                public static readonly float H = 36;
            }
            public class Slush
            {
                public static readonly float U = 212;
                public static readonly float V = 376;
                public static readonly float W = 20;
                public static readonly float H = 36;
            }
            /// <summary>
            /// Not a single sprite but one cell of a 3 by 3 grid that starts at (250, 412).
            /// SetRankStarUV steps across it in 26-wide and 16-high cells.
            /// </summary>
            public class Rank
            {
                public static readonly float U = 250;
                public static readonly float V = 412;
                public static readonly float W = 26;
                public static readonly float H = 16;
            }

            /// <summary>
            /// Clamps rank to 0..8, picks the matching grid cell, and sets both the texture source
            /// rectangle and a quad centred on the window origin. Example: rank 5 gives col 1 and
            /// row 2, so SpriteU is 250 + 26 = 276 and SpriteV is 412 + 32 = 444. Rank 12 is first
            /// cut to 8, which gives U 302 and V 444.
            /// </summary>
            public static void SetRankStarUV(int rank, WindowBase dest)
            {
                // Clamping keeps col and row within 0..2. Without it, rank 9 would read a fourth
                // column outside the grid and a negative rank would produce negative offsets.
                if (rank < 0)
                {
                    rank = 0;
                }
                else if (rank > 8)
                {
                    rank = 8;
                }
                // Ranks fill a column before moving right. Ranks 0, 1 and 2 fill column 0 top to
                // bottom, 3, 4 and 5 fill column 1, and 6, 7 and 8 fill column 2.
                int col = rank / 3;
                int row = rank % 3;
                // For rank 0, col and row are both 0, so the sprite origin is the grid origin
                // (250, 412) itself.
                dest.SpriteU = Rank.U + Rank.W * col;
                dest.SpriteV = Rank.V + Rank.H * row;
                dest.UWidth = Rank.W;
                dest.VWidth = Rank.H;
                // Each edge sits half the cell size from the origin, 13 horizontally and 8
                // vertically, so the quad is centred on the window position. Top is positive and
                // Bottom negative, so this quad's vertical axis points up.
                dest.Left = -Rank.W / 2;
                dest.Right = Rank.W / 2;
                dest.Top = Rank.H / 2;
                dest.Bottom = -Rank.H / 2;
            }
        }

        public class Star
        {
            public static readonly float U = 488;
            public static readonly float V = 352;
            public static readonly float W = 24;
            public static readonly float H = 24;
        }

        public class FaceBase
        {
            public static readonly float U = 0;
            public static readonly float V = 0;
            public static readonly float W = 200;
            public static readonly float H = 146;
        }

        public class EquipBottom
        {
            public static readonly float U = 59;
            public static readonly float V = 336;
            public static readonly float W = 284;
            public static readonly float H = 41;
        }
        /// <summary>
        /// EquipC1 ends at U 59 (0 + 59), which is where EquipC2 and EquipBottom begin, so C1 sits
        /// directly to the left of both.
        /// </summary>
        public class EquipC1
        {
            public static readonly float U = 0;
            public static readonly float V = 303;
            public static readonly float W = 59;
            public static readonly float H = 73;
        }
        public class EquipC2
        {
            public static readonly float U = 59;
            public static readonly float V = 303;
            public static readonly float W = 283;
            public static readonly float H = 31;
        }
        public class EquipC3
        {
            public static readonly float U = 342;
            public static readonly float V = 314;
            public static readonly float W = 91;
            public static readonly float H = 40;
        }
        public class AdditionalBase
        {
            public static readonly float U = 0;
            public static readonly float V = 283;
            public static readonly float W = 27;
            public static readonly float H = 20;
        }
        /// <summary>
        /// A different rectangle from ItemInfo.AdditionalBg despite the shared name. Which one a
        /// caller gets depends on whether the name is qualified with ItemInfo.
        /// </summary>
        public class AdditionalBg
        {
            public static readonly float U = 63;
            public static readonly float V = 349;
            public static readonly float W = 102;
            public static readonly float H = 20;
        }
        public class NewIcon
        {
            public static readonly float U = 460;
            public static readonly float V = 324;
            public static readonly float W = 52;
            public static readonly float H = 28;
        }
        public class EIcon
        {
            public static readonly float U = 433;
            public static readonly float V = 324;
            public static readonly float W = 27;
            public static readonly float H = 30;
        }
        public class Blank
        {
            public static readonly float U = 480;
            public static readonly float V = 78;
            public static readonly float W = 27;
            public static readonly float H = 46;
        }

        public class LoadBuble
        {
            public static readonly float U = 251;
            public static readonly float V = 202;
            public static readonly float W = 20;
            public static readonly float H = 20;
        }
        public class LoadCraftShadow
        {
            public static readonly float U = 270;
            public static readonly float V = 192;
            public static readonly float W = 62;
            public static readonly float H = 64;
        }
        public class MapGreenLine
        {
            public static readonly float U = 189;
            public static readonly float V = 221;
            public static readonly float W = 76;
            public static readonly float H = 84;
        }
        /// <summary>
        /// RStick ends at U 309 (267 + 42), exactly where LStick begins. Both share V 255 and a 42
        /// by 48 size.
        /// </summary>
        public class LStick
        {
            public static readonly float U = 309;
            public static readonly float V = 255;
            public static readonly float W = 42;
            public static readonly float H = 48;
        }
        public class RStick
        {
            public static readonly float U = 267;
            public static readonly float V = 255;
            public static readonly float W = 42;
            public static readonly float H = 48;
        }
        /// <summary>
        /// The four face-button rectangles are about 32 square. OButton and TriButton share U 399,
        /// OButton and SqButton share V 249, and XButton alone is 34 wide.
        /// </summary>
        public class XButton
        {
            public static readonly float U = 363;
            public static readonly float V = 282;
            public static readonly float W = 34;
            public static readonly float H = 32;
        }
        public class OButton
        {
            public static readonly float U = 399;
            public static readonly float V = 249;
            public static readonly float W = 32;
            public static readonly float H = 32;
        }
        public class SqButton
        {
            public static readonly float U = 364;
            public static readonly float V = 249;
            public static readonly float W = 32;
            public static readonly float H = 32;
        }
        public class TriButton
        {
            public static readonly float U = 399;
            public static readonly float V = 282;
            public static readonly float W = 32;
            public static readonly float H = 32;
        }
        public class ArrowButton
        {
            public static readonly float U = 433;
            public static readonly float V = 232;
            public static readonly float W = 55;
            public static readonly float H = 55;
        }
        public class PlusIcon
        {
            public static readonly float U = 461;
            public static readonly float V = 207;
            public static readonly float W = 24;
            public static readonly float H = 24;
        }
   
        public class MapXMarker
        {
            public static readonly float U = 303;
            public static readonly float V = 151;
            public static readonly float W = 24;
            public static readonly float H = 36;
        }
        public class MapYMarker
        {
            public static readonly float U = 424;
            public static readonly float V = 206;
            public static readonly float W = 36;
            public static readonly float H = 26;
        }
        public class MapMeater
        {
            public static readonly float U = 0;
            public static readonly float V = 68;
            public static readonly float W = 188;
            public static readonly float H = 42;
        }
        public class White2Clear
        {
            public static readonly float U = 489;
            public static readonly float V = 208;
            public static readonly float W = 20;
            public static readonly float H = 56;
        }

        /// <summary>
        /// The four TitleMenu entries share U 739, W 284 and H 38. They stack at V 594, 632, 670
        /// and 708, each starting exactly 38 below the previous one, so together they form one
        /// unbroken column.
        /// </summary>
        public class TitleMenuContinue
        {
            public static readonly float U = 739;
            public static readonly float V = 594;
            public static readonly float W = 284;
            public static readonly float H = 38;
        }
        public class TitleMenuNewGame
        {
            public static readonly float U = 739;
            public static readonly float V = 632;
            public static readonly float W = 284;
            public static readonly float H = 38;
        }
        public class TitleMenuLanguageJA
        {
            public static readonly float U = 739;
            public static readonly float V = 670;
            public static readonly float W = 284;
            public static readonly float H = 38;
        }
        public class TitleMenuLanguageEn
        {
            public static readonly float U = 739;
            public static readonly float V = 708;
            public static readonly float W = 284;
            public static readonly float H = 38;
        }
        public class TitleMenuCurrsor
        {
            public static readonly float U = 0;
            public static readonly float V = 843;
            public static readonly float W = 190;
            public static readonly float H = 40;
        }
        public class MusicIcon
        {
            public static readonly float U = 450;
            public static readonly float V = 412;
            public static readonly float W = 50;
            public static readonly float H = 50;
        }
        /// <summary>
        /// Mixes readonly rectangles (Rank and ButtonLine) with plain static ones (MapMarker, Icon,
        /// CompBar and DeathIcon) that can be reassigned at runtime.
        /// </summary>
        public class Archibment
        {
            /// <summary>
            /// A separate class from Number.Rank, with different values. Inside Archibment, an
            /// unqualified Rank refers to this one.
            /// </summary>
            public class Rank
            {
                public static readonly float U = 418;
                public static readonly float V = 0;
                public static readonly float W = 24;
                public static readonly float H = 118;
            }
            public class ButtonLine
            {
                public static readonly float U = 30;
                public static readonly float V = 213;
                public static readonly float W = 98;
                public static readonly float H = 8;
            }
            public class MapMarker
            {
                /// <summary>
                /// Holds the same four values as MatCenter (477, 82, 30, 45), but in separate
                /// fields, so reassigning one set leaves the other unchanged.
                /// </summary>
                public static float U = 477;
                public static float V = 82;
                public static float W = 30;
                public static float H = 45;
            }
            public class Icon
            {
                public static float U = 50;
                public static float V = 462;
                public static float W = 50;
                public static float H = 50;
            }
            public class CompBar
            {
                public static float U = 0;
                public static float V = 109;
                public static float W = 186;
                public static float H = 24;
            }

            public class DeathIcon
            {
                public static float U = 188;
                public static float V = 104;
                public static float W = 28;
                public static float H = 28;
            }


        }

        public class Epilogue
        {
            public class Pict
            {
                public static readonly float U = 0;
                public static readonly float V = 0;
                /// <summary>
                /// Gives a second vertical origin for the same 960 by 544 rectangle. A caller
                /// chooses between V and V_Normal while U, W and H stay the same.
                /// </summary>
                public static readonly float V_Normal = 480;
                public static readonly float W = 960;
                public static readonly float H = 544;
            }

            public class Wipe
            {
                public static readonly float U = 999;
                public static readonly float V = 999;
                public static readonly float W = 48;
                public static readonly float H = 48;
            }
        }

        /// <summary>
        /// Groups four square rectangles, 148, 82, 50 and 88 on a side.
        /// </summary>
        public class Rader
        {
            public class Curber
            {
                public static readonly float U = 270;
                public static readonly float V = 0;
                public static readonly float W = 148;
                public static readonly float H = 148;
            }
            public class White
            {
                public static readonly float U = 187;
                public static readonly float V = 0;
                public static readonly float W = 82;
                public static readonly float H = 82;
            }
            public class WhiteLine
            {
                public static readonly float U = 218;
                public static readonly float V = 83;
                public static readonly float W = 50;
                public static readonly float H = 50;
            }
            public class Base
            {
                public static readonly float U = 332;
                public static readonly float V = 149;
                public static readonly float W = 88;
                public static readonly float H = 88;
            }

        }

        /// <summary>
        /// TitlleBg2 starts at U 125 inside TitlleBg's span of 75 to 187 and ends at the same 187,
        /// so it is the right-hand 62 of TitlleBg. AdditionalBg2 lies within AdditionalBg (0 to 76)
        /// in the same way, from 46 to 66.
        /// </summary>
        public class ItemInfo
        {
            public class BulletBg
            {
                public static readonly float U = 0;
                public static readonly float V = 0;
                public static readonly float W = 84;
                public static readonly float H = 42;
            }
            public class WeightBg
            {
                public static readonly float U = 84;
                public static readonly float V = 0;
                public static readonly float W = 80;
                public static readonly float H = 38;
            }
            public class TitlleBg
            {
                public static readonly float U = 75;
                public static readonly float V = 51;
                public static readonly float W = 112;
                public static readonly float H = 16;
            }
            public class TitlleBg2
            {
                public static readonly float U = 125;
                public static readonly float V = 51;
                public static readonly float W = 62;
                public static readonly float H = 16;
            }
            public class AdditionalBg
            {
                public static readonly float U = 0;
                public static readonly float V = 43;
                public static readonly float W = 76;
                public static readonly float H = 24;
            }
            public class AdditionalBg2
            {
                public static readonly float U = 46;
                public static readonly float V = 43;
                public static readonly float W = 20;
                public static readonly float H = 24;
            }
            public class TextDescription
            {
                public static readonly float U = 84;
                public static readonly float V = 38;
                public static readonly float W = 100;
                public static readonly float H = 14;
            }
            public class TextRarity
            {
                public static readonly float U = 251;
                public static readonly float V = 149;
                public static readonly float W = 52;
                public static readonly float H = 14;
            }
            public class TextName
            {
                public static readonly float U = 251;
                public static readonly float V = 163;
                public static readonly float W = 52;
                public static readonly float H = 14;
            }
            public class TextAdditional
            {
                public static readonly float U = 68;
                public static readonly float V = 335;
                public static readonly float W = 82;
                public static readonly float H = 14;
            }
            public class TextBullet
            {
                public static readonly float U = 251;
                public static readonly float V = 177;
                public static readonly float W = 52;
                public static readonly float H = 14;
            }
            public class TextAmmo
            {
                public static readonly float U = 419;
                public static readonly float V = 119;
                public static readonly float W = 35;
                public static readonly float H = 14;
            }
        }

        public class Talk
        {
            public class NextIcon
            {
                public static readonly float U = 191;
                public static readonly float V = 83;
                public static readonly float W = 24;
                public static readonly float H = 20;
            }

        }

        /// <summary>
        /// Continue and NewGame here are distinct from the top-level TitleMenuContinue and
        /// TitleMenuNewGame, which are 284 by 38 at U 739. The qualifying class decides which set a
        /// caller gets.
        /// </summary>
        public class Title
        {
            public class Musume
            {
                public static readonly float U = 523;
                public static readonly float V = 269;
                public static readonly float W = 220;
                public static readonly float H = 112;
            }
            public class Husahose
            {
                public static readonly float U = 764;
                public static readonly float V = 310;
                public static readonly float W = 260;
                public static readonly float H = 190;
            }
            /// <summary>
            /// Distinct from the top-level TitleMenuCurrsor, which is 190 by 40 at U 0, V 843. This
            /// one is 500 by 32.
            /// </summary>
            public class Currsor
            {
                public static readonly float U = 523;
                public static readonly float V = 0;
                public static readonly float W = 500;
                public static readonly float H = 32;
            }
            public class Ga
            {
                public static readonly float U = 524;
                public static readonly float V = 38;
                public static readonly float W = 112;
                public static readonly float H = 114;
            }
            public class La
            {
                public static readonly float U = 638;
                public static readonly float V = 39;
                public static readonly float W = 63;
                public static readonly float H = 67;
            }
            public class Te
            {
                public static readonly float U = 704;
                public static readonly float V = 36;
                public static readonly float W = 94;
                public static readonly float H = 94;
            }
            public class I
            {
                public static readonly float U = 801;
                public static readonly float V = 38;
                public static readonly float W = 77;
                public static readonly float H = 69;
            }
            public class A
            {
                public static readonly float U = 883;
                public static readonly float V = 36;
                public static readonly float W = 84;
                public static readonly float H = 96;
            }

            public class Continue
            {
                public static readonly float U = 524;
                public static readonly float V = 156;
                public static readonly float W = 148;
                public static readonly float H = 32;
            }
            public class NewGame
            {
                public static readonly float U = 524;
                public static readonly float V = 191;
                public static readonly float W = 148;
                public static readonly float H = 32;
            }
            public class LangJA
            {
                /// <summary>
                /// LangJA, LangEN, AsignedEnterO and AsignedEnterX share U 674, W 256 and H 32 and
                /// sit at V 133, 170, 204 and 238.
                /// </summary>
                public static readonly float U = 674;
                public static readonly float V = 133;
                public static readonly float W = 256;
                public static readonly float H = 32;
            }
            public class LangEN
            {
                public static readonly float U = 674;
                public static readonly float V = 170;
                public static readonly float W = 256;
                public static readonly float H = 32;
            }
            public class AsignedEnterO
            {
                public static readonly float U = 674;
                public static readonly float V = 204;
                public static readonly float W = 256;
                public static readonly float H = 32;
            }
            public class AsignedEnterX
            {
                public static readonly float U = 674;
                public static readonly float V = 238;
                public static readonly float W = 256;
                public static readonly float H = 32;
            }
            public class LogoEng
            {
                public static readonly float U = 489;
                public static readonly float V = 417;
                public static readonly float W = 218;
                public static readonly float H = 84;
            }
            public class Light
            {
                public static readonly float U = 364;
                public static readonly float V = 632;
                public static readonly float W = 80;
                public static readonly float H = 392;
            }
            public class TWord
            {
                public static readonly float U = 734;
                public static readonly float V = 0;
                public static readonly float W = 290;
                public static readonly float H = 325;
            }
            /// <summary>
            /// A1 to A17 each hold one rectangle, with letter prefixes A, B, C and D. The numeric
            /// suffixes run 1 to 17 with no gaps or repeats across the four letters.
            /// </summary>
            public class A1
            {
                public static readonly float U = 0;
                public static readonly float V = 0;
                public static readonly float W = 136;
                public static readonly float H = 311;
            }
            public class B2
            {
                public static readonly float U = 138;
                public static readonly float V = 0;
                public static readonly float W = 91;
                public static readonly float H = 194;
            }
            public class B3
            {
                public static readonly float U = 236;
                public static readonly float V = 0;
                public static readonly float W = 173;
                public static readonly float H = 143;
            }
            public class B4
            {
                public static readonly float U = 412;
                public static readonly float V = 1;
                public static readonly float W = 108;
                public static readonly float H = 204;
            }
            public class B5
            {
                public static readonly float U = 136;
                public static readonly float V = 198;
                public static readonly float W = 144;
                public static readonly float H = 95;
            }
            public class C6
            {
                public static readonly float U = 288;
                public static readonly float V = 151;
                public static readonly float W = 153;
                public static readonly float H = 139;
            }
            public class C7
            {
                public static readonly float U = 449;
                public static readonly float V = 212;
                public static readonly float W = 71;
                public static readonly float H = 148;
            }
            public class C8
            {
                public static readonly float U = 258;
                public static readonly float V = 293;
                public static readonly float W = 188;
                public static readonly float H = 69;
            }
            public class A9
            {
                public static readonly float U = 0;
                public static readonly float V = 318;
                public static readonly float W = 209;
                public static readonly float H = 355;
            }
            public class A10
            {
                public static readonly float U = 212;
                public static readonly float V = 364;
                public static readonly float W = 193;
                public static readonly float H = 256;
            }
            public class C11
            {
                public static readonly float U = 409;
                public static readonly float V = 433;
                public static readonly float W = 75;
                public static readonly float H = 190;
            }
            public class A12
            {
                public static readonly float U = 3;
                public static readonly float V = 677;
                public static readonly float W = 262;
                public static readonly float H = 345;
            }
            public class A13
            {
                public static readonly float U = 273;
                public static readonly float V = 628;
                public static readonly float W = 88;
                public static readonly float H = 393;
            }
            public class A14
            {
                public static readonly float U = 485;
                public static readonly float V = 504;
                public static readonly float W = 539;
                public static readonly float H = 119;
            }
            public class D15
            {
                public static readonly float U = 449;
                public static readonly float V = 625;
                public static readonly float W = 570;
                public static readonly float H = 400;
            }
            public class D16
            {
                public static readonly float U = 934;
                public static readonly float V = 934;
                public static readonly float W = 88;
                public static readonly float H = 88;
            }
            public class A17
            {
                public static readonly float U = 0;
                public static readonly float V = 432;
                public static readonly float W = 100;
                public static readonly float H = 100;
            }
            public class Bubble
            {
                public static readonly float U = 411;
                public static readonly float V = 382;
                public static readonly float W = 32;
                public static readonly float H = 32;
            }
        }

        public class Text
        {
            /// <summary>
            /// Maps 0, 1 and 2 to C, B and A, so a higher id yields a better letter.
            /// </summary>
            public static string GetGradeWord(int id)
            {
                switch (id)
                {
                    case 0:     // C
                        return "C";
                    case 1:     // B
                        return "B";
                    case 2:     // A
                        return "A";
                    // default also catches negative ids and anything above 2, so every id other
                    // than 0, 1 and 2 returns D.
                    default:    // D
                        return "D";
                }
            }

            // テキストキーに対応するダミーのテキスト
            public static string GetDummyTextWordsOfKey(string key)
            {
                // EquipMenu
                if (key.CompareTo("STR_001D") == 0)
                {
                    // Keys are tested one after another with string.CompareTo, which returns 0 on
                    // a match under the current culture's comparison. key must be non-null,
                    // because calling CompareTo on a null reference throws NullReferenceException.
                    return "Assembly";
                }
                else if (key.CompareTo("STR_002D") == 0)
                {
                    return "O2 Weight";
                }
                else if (key.CompareTo("STR_003D") == 0)
                {
                    return "Weight limit";
                }
                else if (key.CompareTo("STR_004D") == 0)
                {
                    return "Message of select equip";
                }
                else if (key.CompareTo("STR_005D") == 0)
                {
                    return "Message of select weapon";
                }
                else if (key.CompareTo("STR_006D") == 0)
                {
                    return "Message of ammo";
                }
                else if (key.CompareTo("STR_007D") == 0)
                {
                    return "Inventory";
                }
                else if (key.CompareTo("STR_008D") == 0)
                {
                    return "Profile";
                }
                else if (key.CompareTo("STR_009D") == 0)
                {
                    return "Map";
                }

                // Any key not among the nine listed above returns this fixed placeholder, so
                // callers always receive a non-null string.
                return "[DummyText]";
            }

        }


        /// <summary>
        /// Each function maps elapsed time current within a duration span to a value between start
        /// and end. It returns start when current is 0 or less and end once current passes span.
        /// The functions keep no state, so progress is whatever current the caller passes on each
        /// call.
        /// </summary>
        public class Anim
        {
            /// <summary>
            /// Straight-line interpolation: the fraction current / span scales the distance end -
            /// start. Example: start 0, end 10, current 3 and span 12 give 10 * 3 / 12 = 2.5.
            /// </summary>
            public static float linner(float start, float end, float current, float span)
            {
                // These guards also keep span 0 away from the division. With span 0, current 0
                // returns start and any positive current is greater than span and returns end.
                if (current <= 0)
                {
                    return start;
                }
                // The test is strict, so current equal to span falls through to the formula. That
                // gives start + (end - start) * 1, which is end anyway.
                if (current > span)
                {
                    return end;
                }
                return start + (end - start) * current / span;
            }

            //3次関数アニメーション。マイナスには未対応！
            public static float add(float start, float end, float current, float span)
            {
                // Cubic ease-in: after scaling, the result equals start + (end - start) * (current
                // / span) cubed. Example: span 200 and current 50 give spN 2 and tempC 25, and 25
                // cubed / 1000000 is 0.015625. So only about 1.6% of the distance is covered at a
                // quarter of the time.
                if (current <= 0)
                {
                    return start;
                }
                if (current > span)
                {
                    return end;
                }

                // With span 0 this would divide by zero, but the guards above have already
                // returned for every current when span is 0.
                float spN = (float)span / 100;            //spNは一つのXにつけるspan。
                float tempC = (float)current / spN;     //今現在がfloat単位でのX,tempC = 100。
                // Dividing by 1000000, which is 100 cubed, undoes the 0 to 100 scaling of tempC.
                // At current equal to span, tempC is 100, the factor is 1, and the curve meets
                // end.
                return start + (end - start) * tempC * tempC * tempC / 1000000;
            }
            //マイナス3次関数
            public static float sub(float start, float end, float current, float span)
            {
                // Ease-out counterpart: with R on a 0 to 100 scale, 1 - 1 / (R / 15 + 1) equals R
                // / (R + 15), which rises fast and then flattens. Example: current at half of span
                // gives R 50, and 50 / 65 is about 0.769. Divided by 0.86952 that is about 0.885,
                // so roughly 88% of the distance is covered halfway through.
                if (current <= 0)
                {
                    return start;
                }
                // Unlike add and linner, this test uses >=, so current equal to span returns end
                // directly instead of evaluating the curve.
                if (current >= span)
                {
                    return end;
                }

                //stdNumberは以前の、Xを３乗して100で割るのが理想的だったのと同じ。
                float stdNumber = (float)span / 100;
                // R runs from just above 0 to just under 100, because the earlier tests have
                // caught both ends. Near R 100, R / (R + 15) is about 0.869565, which the 0.86952
                // divisor below brings to about 1.
                float R = (float)current / stdNumber; //Stdで割ることで、オリジナルのrap幅をきめれます。

                //最後の0.86952で割るのは、desに合わせるため。
                return start + (end - start) * ((1 - (1 / (R / 15 + 1))) / 0.86952f);
            }
        }

        /// <summary>
        /// All callers share one System.Random created with the parameterless constructor, so no
        /// seed is fixed and the code offers no way to replay a sequence.
        /// </summary>
        public class Rand
        {
            static System.Random RandSeed = new System.Random();
            /// <summary>
            /// Returns a value from min inclusive up to max exclusive, so Next(0, 3) yields 0, 1 or
            /// 2. min equal to max returns min, and min greater than max throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static int Next(int min, int max)
            {
                return RandSeed.Next(min, max);
            }
        }

    }
}
