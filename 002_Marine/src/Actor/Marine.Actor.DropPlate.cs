// Marine.Actor.DropPlate
using Marine;
using Marine.View;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
    /// <summary>
    /// Animates the plate that pops out of an opened drop: it rises from its spawn point while
    /// growing from zero scale, falls back until it sits 10 units above where it started, scatters
    /// shine effects there, and removes itself two seconds later. The weapon type picks both the
    /// mesh file and the mesh name through two parallel mappings that must stay in step. updateImpl
    /// runs a phase machine in which CurrentTime is reset at each phase change, so every timer
    /// counts from the start of its phase.
    /// </summary>
    internal class DropPlate : World3DEffect
    {
        private enum PHASE
        {
            INIT,
            GENARATE,
            DOWN_MOVE,
            STAY
        }

        public const string MeshFilePath1 = "Actor/plate01.txt";
        public const string MeshFilePath2 = "Actor/plate02.txt";
        public const string MeshFilePath3 = "Actor/plate03.txt";
        public const string MeshFilePath4 = "Actor/plate04.txt";
        public const string MeshFilePath5 = "Actor/plate05.txt";
        public const string MeshName1 = "plate@01_plate@1";
        public const string MeshName2 = "plate@02_plate@1";
        public const string MeshName3 = "plate@03_plate@1";
        public const string MeshName4 = "plate@04_plate@1";
        public const string MeshName5 = "plate@05_plate@1";
        /// <summary>
        /// Starts at INIT, the enum's zero value, so the first update captures the spawn position.
        /// </summary>
        private DropPlate.PHASE Phase;
        private float CurrentTime;
        private Vector3 InitPos;

        /// <summary>
        /// Maps each of the five weapon types to its plate file, and any other type to an empty
        /// string; the order must match TypeToMeshName entry for entry.
        /// </summary>
        public static string TypeToPath(Marine.Gear.WeaponType wType) {
            if (wType == Marine.Gear.WeaponType.Burst) {
                return MeshFilePath1;
            }
            if (wType == Marine.Gear.WeaponType.Spread) {
                return MeshFilePath2;
            }
            if (wType == Marine.Gear.WeaponType.Homing) {
                return MeshFilePath3;
            }
            if (wType == Marine.Gear.WeaponType.Explosive) {
                return MeshFilePath4;
            }
            if (wType == Marine.Gear.WeaponType.Mine) {
                return MeshFilePath5;
            }
            return "";
        }

        public static string TypeToMeshName(Marine.Gear.WeaponType wType) {
            if (wType == Marine.Gear.WeaponType.Burst) {
                return MeshName1;
            }
            if (wType == Marine.Gear.WeaponType.Spread) {
                return MeshName2;
            }
            if (wType == Marine.Gear.WeaponType.Homing) {
                return MeshName3;
            }
            if (wType == Marine.Gear.WeaponType.Explosive) {
                return MeshName4;
            }
            if (wType == Marine.Gear.WeaponType.Mine) {
                return MeshName5;
            }
            return "";
        }

        public DropPlate(Marine.Gear.WeaponType wType) : base(DropPlate.TypeToPath(wType), DropPlate.TypeToMeshName(wType), false, false) {
            this.DefName = DropPlate.TypeToPath(wType);
            this.MeshInfo.MeshName = DropPlate.TypeToMeshName(wType);
            this.ObjDefName = DropPlate.TypeToMeshName(wType);
            // Zero scale keeps the plate hidden until the GENARATE phase first sets a scale.
            base.Scalse.X = (this.Scalse.Y = (this.Scalse.Z = 0f));
        }

        protected override void updateImpl(float subTime) {
            this.CurrentTime += subTime;
            DropPlate.PHASE phase = this.Phase;
            if (phase == DropPlate.PHASE.INIT) {
                // The creator must set Pos before the first update, because this position becomes
                // the reference height for landing.
                this.InitPos = this.Pos;
                this.Phase = DropPlate.PHASE.GENARATE;
                this.CurrentTime = 0f;
                this.Veloc.Y = 4f;
                return;
            }
            if (phase == DropPlate.PHASE.GENARATE) {
                // Upward velocity drops by 12.5 per second, but Pos below adds the whole velocity
                // on each update, so the distance moved per update is the velocity itself rather
                // than velocity times subTime.
                this.Veloc.Y = this.Veloc.Y - subTime * 12.5f;
                this.Pos += this.Veloc;
                float num = 1f;
                // While upward speed is above 1, scale is the reciprocal of twice that speed:
                // 0.125 at the starting speed of 4, 0.25 at 2, almost 0.5 just above 1. From then
                // on, including the whole fall, scale is 1.
                if ((double)this.Veloc.Y > 1.0) {
                    num = 1f / (this.Veloc.Y * 2f);
                }
                base.Scalse.X = (this.Scalse.Y = (this.Scalse.Z = num));
                // Landing only counts while moving down. The plate is then snapped to exactly 10
                // above its start, so any overshoot from a large step does not show.
                if ((double)this.Veloc.Y < 0.0 && this.InitPos.Y + 10f > this.Pos.Y) {
                    this.Pos.Y = this.InitPos.Y + 10f;
                    this.Phase = DropPlate.PHASE.DOWN_MOVE;
                    this.CurrentTime = 0f;
                    // Two batches of five shines are placed at random offsets around the plate.
                    // The second batch passes 0.65 instead of 0 as VfxShine's second argument.
                    for (int i = 0; i < 2; i++) {
                        for (int j = 0; j < 5; j++) {
                            VfxShine vfxShine = new VfxShine(11f, (float)i * 0.65f);
                            vfxShine.Pos.X = this.Pos.X + (float)VSDefs.Rand.Next(-3, 3) * 2.2f;
                            vfxShine.Pos.Y = this.Pos.Y + (float)VSDefs.Rand.Next(-3, 3) * 1.5f;
                            vfxShine.Pos.Z = this.Pos.Z;
                            CoreData.Effects.Add(vfxShine);
                        }
                    }
                }
                return;
            }
            // Removal waits 2 seconds after landing, and no other phase is ever entered, so the
            // plate stays in place until then.
            if (phase == DropPlate.PHASE.DOWN_MOVE && this.CurrentTime > 2f) {
                this.RemoveMe = true;
            }
        }
    }
}
