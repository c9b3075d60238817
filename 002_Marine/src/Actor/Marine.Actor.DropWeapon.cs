// Marine.Actor.DropWeapon
using Marine;
using Marine.View;
using Sce.PlayStation.Core;
using System.Collections.Generic;

namespace Marine.Actor
{
    /// <summary>
    /// Treasure-box drop that opens when captured and hands its weapon over as a DropPlate effect.
    /// Each update runs BasicLanding, then the phase machine, then updateAnimation. INIT starts the
    /// idle motion, POLE_CAPTURED waits for Captured, OPEN_TREASURE plays the open motion and
    /// spawns the plate after 0.8 s, END_WAIT pauses 0.5 s, and TO_MINIMAM shrinks the box for 0.5
    /// s and flags it for removal. CurrentTime is zeroed at each transition, so every threshold
    /// counts from the start of its phase.
    /// </summary>
    public class DropWeapon : Drop
    {
        private enum PHASE
        {
            INIT,
            POLE_CAPTURED,
            OPEN_TREASURE,
            END_WAIT,
            TO_MINIMAM,
            FINISH
        }

        public const string MeshFilePath = "Actor/treasurebox01.txt";
        public const string MeshFilePathT0 = "Actor/treasurebox01.txt";
        public const string MeshFilePathT1 = "Actor/treasurebox01.txt";
        public const string MeshFilePathT2 = "Actor/treasurebox01.txt";
        public const string MeshNameT0 = "tbox@01_tbox@1";
        public const string MeshNameT1 = "tbox@01_tbox@1";
        public const string MeshNameT2 = "tbox@01_tbox@1";
        private readonly string ANIM_TREASURE_OPEN = "open";
        private readonly string ANIM_TREASURE_STAY = "stay";
        private DropWeapon.PHASE Phase;
        private float CurrentTime;

        /// <summary>
        /// Adds the box mesh file for preloading; all three calls pass the same path, so the set
        /// gains at most one entry.
        /// </summary>
        public static void GetMeshPathes(ref HashSet<string> list) {
            list.Add("Actor/treasurebox01.txt");
            list.Add("Actor/treasurebox01.txt");
            list.Add("Actor/treasurebox01.txt");
        }

        /// <summary>
        /// The weapon passed to the base is later read back as WeaponRef to choose the plate mesh
        /// when the box opens.
        /// </summary>
        public DropWeapon(int newID, DropStayType stayType, Marine.Gear.Weapon newWeaponRef) : base(newID, stayType, newWeaponRef) {
            this.DefName = "Actor/treasurebox01.txt";
            this.MeshInfo.MeshName = "tbox@01_tbox@1";
            this.ObjDefName = "tbox@01_tbox@1";
        }

        protected override void updateImpl(float subTime) {
            this.CurrentTime += subTime;
            BasicLanding(subTime);
            DropWeapon.PHASE phase = this.Phase;
            switch (phase) {
                case DropWeapon.PHASE.INIT:
                    // The stay motion is set once, with different flags from the open motion
                    // below, and the phase moves on during the same update.
                    setMotion(this.ANIM_TREASURE_STAY, 0f, false, true);
                    this.Phase = DropWeapon.PHASE.POLE_CAPTURED;
                    break;
                case DropWeapon.PHASE.POLE_CAPTURED:
                    if (this.Captured) {
                        this.Phase = DropWeapon.PHASE.OPEN_TREASURE;
                        this.CurrentTime = 0f;
                        setMotion(this.ANIM_TREASURE_OPEN, 0f, true, false);
                        // Spawns twelve bubbles 5 units above the box, at random horizontal
                        // offsets in steps of 1.1.
                        for (int i = 0; i < 12; i++) {
                            VfxBubble vfxBubble = new VfxBubble(1.5f);
                            vfxBubble.Pos.X = this.Pos.X + (float)VSDefs.Rand.Next(-3, 3) * 1.1f;
                            vfxBubble.Pos.Y = this.Pos.Y + 5f;
                            vfxBubble.Pos.Z = this.Pos.Z;
                            CoreData.Effects.Add(vfxBubble);
                        }
                    }
                    break;
                case DropWeapon.PHASE.OPEN_TREASURE:
                    // The plate appears 0.8 s into the opening motion at the box position, turned
                    // a quarter turn about X and about Z. WeaponRef.WType chooses its mesh.
                    if (this.CurrentTime > 0.8f) {
                        DropPlate dropPlate = new DropPlate(this.WeaponRef.WType);
                        dropPlate.Pos.X = this.Pos.X;
                        dropPlate.Pos.Y = this.Pos.Y;
                        dropPlate.Pos.Z = this.Pos.Z;
                        dropPlate.Quat = Quaternion.RotationZ(-1.57079637f) * Quaternion.RotationX(-1.57079637f);
                        CoreData.Effects.Add(dropPlate);
                        this.Phase = DropWeapon.PHASE.END_WAIT;
                        this.CurrentTime = 0f;
                    }
                    break;
                case DropWeapon.PHASE.END_WAIT:
                    if (this.CurrentTime > 0.5f) {
                        this.Phase = DropWeapon.PHASE.TO_MINIMAM;
                        this.CurrentTime = 0f;
                    }
                    break;
                case DropWeapon.PHASE.TO_MINIMAM: {
                    // The scale comes from VSDefs.Anim.add, given the time since this phase began
                    // and a 0.5 s span. After 0.5 s the box is flagged for removal, and FINISH
                    // does nothing further.
                    float num = VSDefs.Anim.add(1f, 0f, this.CurrentTime, 0.5f);
                    base.Scalse.X = (this.Scalse.Y = (this.Scalse.Z = num));
                    if (this.CurrentTime > 0.5f) {
                        this.Phase = DropWeapon.PHASE.FINISH;
                        this.CurrentTime = 0f;
                        this.RemoveMe = true;
                    }
                    break;
                }
                case DropWeapon.PHASE.FINISH:
                    break;
            }
            // Animation advances on every update, including the update in which a phase changes.
            updateAnimation(subTime);
        }
    }
}
