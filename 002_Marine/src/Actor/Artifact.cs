/*
 * Defines a placed world actor that carries an integer ID. It passes Side.None, a fixed mesh file
 * and mesh name, and two false flags to the WorldActor base. The static GetMeshPathes adds that
 * mesh file to a shared set of paths.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Rat.Mdl;


namespace Marine.Actor
{
    /// <summary>
    /// アーティファクト。
    /// 置物扱い、視野内ににのみ描画。発見がフラグを立たせます
    /// </summary>
    public class Artifact : WorldActor
    {

        /// <summary>
        /// モデルファイルのディレクトリを列挙する
        /// </summary>
        public new static void  GetMeshPathes(ref HashSet<string> list)
        {
            // Adding a path that is already in the HashSet does nothing, so each path is listed
            // once even when several callers add the same one.
            list.Add(MeshFilePath);
        }

        /// <summary>
        /// モデル位置
        /// </summary>
        public const string MeshFilePath = "Actor/storybord.txt";
        /// <summary>
        /// モデルの名前
        /// </summary>
        public const string MeshName = "storybord@01_storybord@1";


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
        public Artifact(int newID)
            : base(Side.None, MeshFilePath, MeshName, false, false)
        {
            // The base constructor runs before this line, so ID is still 0 during any base
            // constructor code.
            ID = newID;
        }

    }
}
