/*
 * Defines a world actor with an integer ID, built like the other placed actors. It passes
 * Side.None, a fixed mesh file and mesh name, and two false flags to the WorldActor base. The
 * static GetMeshPathes adds this mesh file to a shared set of paths.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Rat.Mdl;


namespace Marine.Actor
{
    /// <summary>
    /// 体力回復装置
    /// </summary>
    public class Scale : WorldActor
    {

        /// <summary>
        /// モデルファイルのディレクトリを列挙する
        /// </summary>
        public new static void  GetMeshPathes(ref HashSet<string> list)
        {
            // Hides the base static method with "new". The path set reached depends on which type
            // the caller names, not on an instance.
            list.Add(MeshFilePath);
        }

        /// <summary>
        /// モデル位置
        /// </summary>
        public const string MeshFilePath = "Actor/healthicon.txt";
        /// <summary>
        /// モデルの名前
        /// </summary>
        public const string MeshName = "healthicon@01_healthicon@1";

        /// <summary>
        /// ID
        /// </summary>
        public int ID;

        /// <summary>
        /// ゲーム開始時にこちらから各クラスのコンストラクタが呼ばれます。
        /// ただし、ゲーム開始前にメッシュのロードは完了していません。
        /// CreateMesh()メソッドが制限なく完了していた時点で、初めてメッシュのロードが完了します。
        /// 
        /// 通常、申請したメッシュの数を数えて、申請した回数呼ばれてCreateMesh()ステートに以降します。
        /// </summary>
        public Scale(int newID)
            : base(Side.None, MeshFilePath, MeshName, false, false)
        {
            // ID is assigned after the base constructor finishes, so the base cannot read the ID
            // passed in.
            ID = newID;
        }

    }
}
