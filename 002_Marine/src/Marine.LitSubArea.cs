// Marine.LitSubArea
using Marine;
using System;
using System.Collections.Generic;

namespace Marine
{
    /// <summary>
    /// Keeps one found-state byte per 10-unit cell over a rectangle starting at the given offset,
    /// plus the bounding box of everything mapped so far. SetFound raises single cells and widens
    /// the box by the exact position. UpdateFound then advances states and widens the box to whole
    /// cells. The query methods read the cells and the box without changing them. FoundArea owns
    /// one instance per 250-unit square and routes positions to it.
    /// </summary>
    public class LitSubArea
    {
        public const float CellSize = 10f;
        public const float CellSizeHalf = 5f;
        private float offsetX;
        private float offsetY;
        private int minIndexX;
        private int maxIndexX;
        private int minIndexY;
        private int maxIndexY;
        private int lengthX;
        private int lengthY;
        private bool maped;
        /// <summary>
        /// Row-major over lengthX by lengthY cells: index = lengthX * cellY + cellX.
        /// </summary>
        private byte[] found;
        /// <summary>
        /// These stay -1 until the first mapped position or cell seeds them.
        /// </summary>
        private float mapedMinX = -1f;
        private float mapedMaxX = -1f;
        private float mapedMinY = -1f;
        private float mapedMaxY = -1f;
        public LitSubArea(float newOffsetX, float newOffsetY, int newLengthX, int newLengthY) {
            this.offsetX = newOffsetX;
            this.offsetY = newOffsetY;
            this.minIndexX = 0;
            this.maxIndexX = newLengthX - 1;
            this.minIndexY = 0;
            this.maxIndexY = newLengthY - 1;
            this.lengthX = newLengthX;
            this.lengthY = newLengthY;
            this.found = new byte[this.lengthX * this.lengthY];
        }

        public byte GetFound(float posX, float posY) {
            int num = posToArrayIndex(posX, posY);
            // A position whose combined index falls outside the array reads as NotFound.
            if (num >= 0 && num <= this.found.Length - 1) {
                return this.found[num];
            }
            return FoundArea.NotFound;
        }

        public void SetFound(float posX, float posY, byte newValue) {
            int num = posToArrayIndex(posX, posY);
            if (num >= 0 && num <= this.found.Length - 1) {
                // A lower value never overwrites a higher one, so a cell's state can only rise
                // here.
                if (this.found[num] < newValue) {
                    this.found[num] = newValue;
                }
                // The bounds widen for any value of MapedNew or above, even when the cell already
                // held a higher state.
                if (newValue >= FoundArea.MapedNew) {
                    if (!this.maped) {
                        this.mapedMinX = posX;
                        this.mapedMaxX = posX;
                        this.mapedMinY = posY;
                        this.mapedMaxY = posY;
                    }
                    this.mapedMinX = Math.Min(this.mapedMinX, posX);
                    this.mapedMaxX = Math.Max(this.mapedMaxX, posX);
                    this.mapedMinY = Math.Min(this.mapedMinY, posY);
                    this.mapedMaxY = Math.Max(this.mapedMaxY, posY);
                    this.maped = true;
                }
            }
        }

        /// <summary>
        /// Advances each found cell one step, Found to MapedNew and MapedNew to Maped. Returns how
        /// many cells held Found, MapedNew or Maped before the step; cells at NotFound or above
        /// Maped are neither changed nor counted. Two calls in a row move a Found cell all the way
        /// to Maped.
        /// </summary>
        public int UpdateFound() {
            int num = 0;
            // seeded is captured before the sweep, so bounds already set by SetFound are widened
            // rather than overwritten.
            bool seeded = this.maped;
            for (int indexX = this.minIndexX; indexX <= this.maxIndexX; indexX++) {
                for (int indexY = this.minIndexY; indexY <= this.maxIndexY; indexY++) {
                    bool flag = false;
                    if (this.found[indexToArrayIndex(indexX, indexY)] == FoundArea.MapedNew) {
                        this.found[indexToArrayIndex(indexX, indexY)] = FoundArea.Maped;
                        flag = true;
                        this.maped = true;
                        num++;
                    }
                    else if (this.found[indexToArrayIndex(indexX, indexY)] == FoundArea.Found) {
                        this.found[indexToArrayIndex(indexX, indexY)] = FoundArea.MapedNew;
                        flag = true;
                        this.maped = true;
                        num++;
                    }
                    else if (this.found[indexToArrayIndex(indexX, indexY)] == FoundArea.Maped) {
                        this.maped = true;
                        num++;
                    }
                    // Widening uses the whole cell, e.g. cell 3 with offset 0 spans 30 to 40. The
                    // first cell mapped while maped was still false seeds the bounds.
                    if (flag) {
                        if (!seeded) {
                            this.mapedMinX = indexToPosMinX(indexX);
                            this.mapedMaxX = indexToPosMaxX(indexX);
                            this.mapedMinY = indexToPosMinY(indexY);
                            this.mapedMaxY = indexToPosMaxY(indexY);
                            seeded = true;
                        }
                        this.mapedMinX = Math.Min(this.mapedMinX, indexToPosMinX(indexX));
                        this.mapedMaxX = Math.Max(this.mapedMaxX, indexToPosMaxX(indexX));
                        this.mapedMinY = Math.Min(this.mapedMinY, indexToPosMinY(indexY));
                        this.mapedMaxY = Math.Max(this.mapedMaxY, indexToPosMaxY(indexY));
                    }
                }
            }
            return num;
        }

        public void AddFoundMidPosInRect(ref int dstCount, ref List<float> foundX, ref List<float> foundY, float minX, float maxX, float minY, float maxY) {
            // Clamps the rectangle to this square's cell range, then writes the center of each
            // found cell; for example, cell 3 with offset 0 gives 35. Writing stops once dstCount
            // reaches foundX.Count - 1. foundY must be at least as long as foundX, because both
            // are written at dstCount.
            int val = Math.Min(this.maxIndexX, Math.Max(this.minIndexX, posToIndexX(minX)));
            int val2 = Math.Min(this.maxIndexX, Math.Max(this.minIndexX, posToIndexX(maxX)));
            int val3 = Math.Min(this.maxIndexX, Math.Max(this.minIndexY, posToIndexY(minY)));
            int val4 = Math.Min(this.maxIndexX, Math.Max(this.minIndexY, posToIndexY(maxY)));
            for (int indexX = val; indexX <= val2; indexX++) {
                for (int indexY = val3; indexY <= val4; indexY++) {
                    if (this.found[indexToArrayIndex(indexX, indexY)] > FoundArea.NotFound && dstCount < foundX.Count - 1) {
                        foundX[dstCount] = indexToPosMidX(indexX);
                        foundY[dstCount] = indexToPosMidY(indexY);
                        dstCount++;
                    }
                }
            }
        }

        public void GetMappedRange(out bool dstMapped, out float minX, out float maxX, out float minY, out float maxY) {
            // The stored bounds are returned even when maped is false, in which case they are
            // still -1.
            dstMapped = this.maped;
            minX = this.mapedMinX;
            maxX = this.mapedMaxX;
            minY = this.mapedMinY;
            maxY = this.mapedMaxY;
        }

        private int posToArrayIndex(float posX, float posY) {
            // With offset (0, 0) and lengthX 25, position (37, 12) is cell (3, 1), which gives
            // index 25 * 1 + 3 = 28. Math.Floor puts a position just below the offset at -1, not
            // 0.
            int num = (int)Math.Floor((double)((posX - this.offsetX) / 10f));
            int num2 = (int)Math.Floor((double)((posY - this.offsetY) / 10f));
            return this.lengthX * num2 + num;
        }

        private int indexToArrayIndex(int indexX, int indexY) {
            return this.lengthX * indexY + indexX;
        }

        private int posToIndexX(float posX) {
            int num = (int)Math.Floor((double)((posX - this.offsetX) / 10f));
            return num;
        }

        private int posToIndexY(float posY) {
            int num = (int)Math.Floor((double)((posY - this.offsetY) / 10f));
            return num;
        }

        private float indexToPosMinX(int indexX) {
            float num = this.offsetX + (float)indexX * 10f;
            return num;
        }

        private float indexToPosMidX(int indexX) {
            float num = this.offsetX + (float)indexX * 10f + 5f;
            return num;
        }

        private float indexToPosMaxX(int indexX) {
            float num = this.offsetX + (float)indexX * 10f + 10f;
            return num;
        }

        private float indexToPosMinY(int indexY) {
            float num = this.offsetY + (float)indexY * 10f;
            return num;
        }

        private float indexToPosMidY(int indexY) {
            float num = this.offsetY + (float)indexY * 10f + 5f;
            return num;
        }

        private float indexToPosMaxY(int indexY) {
            float num = this.offsetY + (float)indexY * 10f + 10f;
            return num;
        }
    }

}
