// Marine.FoundArea
using System;
using System.Collections.Generic;

namespace Marine
{
    /// <summary>
    /// Tracks which parts of the map have been found or mapped, at 10-unit resolution, by splitting
    /// the map into 250-unit squares, each held by a LitSubArea of 25 by 25 cells. Every
    /// position-based method turns a world position into a square index with posToIndexX and
    /// posToIndexY, checks it against the MapDef index range, and delegates to that square.
    /// UpdateFound and GetMappedRange sweep every square and combine the results. Cell states rise
    /// from NotFound through Found and MapedNew to Maped.
    /// </summary>
    public class FoundArea
    {
        /// <summary>
        /// Cell states in increasing order. LitSubArea.SetFound only ever raises a cell's value,
        /// and UpdateFound advances Found to MapedNew and MapedNew to Maped.
        /// </summary>
        public const byte NotFound = 0;
        public const byte Found = 1;
        public const byte MapedNew = 2;
        public const byte Maped = 3;
        private float offsetX;
        private float offsetY;
        private int lengthX;
        private int lengthY;
        private int minIndexX;
        private int maxIndexX;
        private int minIndexY;
        private int maxIndexY;
        private LitSubArea[] areas;

        public FoundArea() {
            this.offsetX = (float)MapDef.MinPosX();
            this.offsetY = (float)MapDef.MinPosY();
            // The array is sized for 25 by 25 squares, so the MapDef index range must span at most
            // 25 in each axis or indexToArrayIndex runs past its end.
            this.lengthX = 25;
            this.lengthY = 25;
            this.minIndexX = MapDef.MinIndexX();
            this.maxIndexX = MapDef.MaxIndexX();
            this.minIndexY = MapDef.MinIndexY();
            this.maxIndexY = MapDef.MaxIndexY();
            this.areas = new LitSubArea[this.lengthX * this.lengthY];
            for (int indexX = this.minIndexX; indexX <= this.maxIndexX; indexX++) {
                for (int indexY = this.minIndexY; indexY <= this.maxIndexY; indexY++) {
                    int areaIndex = indexToArrayIndex(indexX, indexY);
                    float minX = indexToPosMinX(indexX);
                    float minY = indexToPosMinY(indexY);
                    float num = 250f;
                    float num2 = 250f;
                    // Each 250-unit square is split into 250 / 10 = 25 cells per axis, matching
                    // LitSubArea.CellSize.
                    this.areas[areaIndex] = new LitSubArea(minX, minY, (int)(num / 10f), (int)(num2 / 10f));
                }
            }
        }

        public byte GetFound(float posX, float posY) {
            int indexX = posToIndexX(posX);
            int indexY = posToIndexY(posY);
            // Positions outside the index range read as NotFound, and SetFound likewise ignores
            // them.
            if (indexX >= this.minIndexX && indexX <= this.maxIndexX && indexY >= this.minIndexY && indexY <= this.maxIndexY) {
                LitSubArea litSubArea = this.areas[indexToArrayIndex(indexX, indexY)];
                return litSubArea.GetFound(posX, posY);
            }
            return FoundArea.NotFound;
        }

        public void SetFound(float posX, float posY, byte newValue) {
            int indexX = posToIndexX(posX);
            int indexY = posToIndexY(posY);
            if (indexX >= this.minIndexX && indexX <= this.maxIndexX && indexY >= this.minIndexY && indexY <= this.maxIndexY) {
                LitSubArea litSubArea = this.areas[indexToArrayIndex(indexX, indexY)];
                litSubArea.SetFound(posX, posY, newValue);
            }
        }

        /// <summary>
        /// Advances cell states in every square and returns the total number of cells that held
        /// Found, MapedNew or Maped before the step.
        /// </summary>
        public int UpdateFound() {
            int num = 0;
            for (int indexX = this.minIndexX; indexX <= this.maxIndexX; indexX++) {
                for (int indexY = this.minIndexY; indexY <= this.maxIndexY; indexY++) {
                    int num2 = indexToArrayIndex(indexX, indexY);
                    LitSubArea litSubArea = this.areas[num2];
                    num += litSubArea.UpdateFound();
                }
            }
            return num;
        }

        /// <summary>
        /// Clamps the rectangle's corners to square indices and lets each covered square add the
        /// centers of its found cells. dstCount ends as the number of entries written. The lists
        /// must already hold enough entries, because they are written by index rather than
        /// appended.
        /// </summary>
        public void GetFoundMidPosInRect(out int dstCount, ref List<float> foundX, ref List<float> foundY, float minX, float maxX, float minY, float maxY) {
            dstCount = 0;
            int val = Math.Min(this.maxIndexX, Math.Max(this.minIndexX, posToIndexX(minX)));
            int val2 = Math.Min(this.maxIndexX, Math.Max(this.minIndexX, posToIndexX(maxX)));
            int val3 = Math.Min(this.maxIndexX, Math.Max(this.minIndexY, posToIndexY(minY)));
            int val4 = Math.Min(this.maxIndexX, Math.Max(this.minIndexY, posToIndexY(maxY)));
            for (int indexX = val; indexX <= val2; indexX++) {
                for (int indexY = val3; indexY <= val4; indexY++) {
                    LitSubArea litSubArea = this.areas[indexToArrayIndex(indexX, indexY)];
                    litSubArea.AddFoundMidPosInRect(ref dstCount, ref foundX, ref foundY, minX, maxX, minY, maxY);
                }
            }
        }

        public void GetMappedRange(out bool dstMapped, out float minX, out float maxX, out float minY, out float maxY) {
            dstMapped = false;
            minX = 0f;
            maxX = 0f;
            minY = 0f;
            maxY = 0f;
            for (int indexX = this.minIndexX; indexX <= this.maxIndexX; indexX++) {
                for (int indexY = this.minIndexY; indexY <= this.maxIndexY; indexY++) {
                    LitSubArea litSubArea = this.areas[indexToArrayIndex(indexX, indexY)];
                    bool flag = false;
                    float num = 0f;
                    float num2 = 0f;
                    float num3 = 0f;
                    float num4 = 0f;
                    litSubArea.GetMappedRange(out flag, out num, out num2, out num3, out num4);
                    // The first square that reports a mapped range seeds the result, and later
                    // ones only widen it. If no square is mapped, the outputs stay false and zero.
                    if (flag) {
                        if (!dstMapped) {
                            minX = num;
                            maxX = num2;
                            minY = num3;
                            maxY = num4;
                        }
                        dstMapped = true;
                        minX = Math.Min(minX, num);
                        maxX = Math.Max(maxX, num2);
                        minY = Math.Min(minY, num3);
                        maxY = Math.Max(maxY, num4);
                    }
                }
            }
        }

        private int indexToArrayIndex(int indexX, int indexY) {
            // Row-major with rows along Y, with indices shifted so the minimum index maps to 0.
            return this.lengthX * (indexY - this.minIndexY) + (indexX - this.minIndexX);
        }

        private int posToIndexX(float posX) {
            // Math.Floor keeps positions left of the offset on negative indices. With offsetX
            // -3000, posX -2400 gives floor(600 / 250) = 2, and posX -3100 gives -1 rather than 0.
            int num = (int)Math.Floor((double)((posX - this.offsetX) / 250f));
            return num;
        }

        private int posToIndexY(float posY) {
            int num = (int)Math.Floor((double)((posY - this.offsetY) / 250f));
            return num;
        }

        private float indexToPosMinX(int indexX) {
            float num = this.offsetX + (float)indexX * 250f;
            return num;
        }

        private float indexToPosMinY(int indexY) {
            float num = this.offsetY + (float)indexY * 250f;
            return num;
        }
    }

}
