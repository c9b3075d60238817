using Rat;
using Marine.Gear;

namespace Marine.Actor
{
	/// <summary>
	/// ボスの体当たり
	/// </summary>
	public class NamedZigZag : ZigZagBase
	{
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 5f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 30;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 400;
		

		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected override void createHitSphere ()
		{
			// Seven radius-4 spheres on a ring of radius 2 in the local YZ plane (the 1.4 values
			// are about 2/√2). The gap at (-1.4, 1.4) leaves the ring open at one spot.
			hitCubes.Add ( new HitCube ( 4, 0, 0, 2, 1 ) );
			hitCubes.Add ( new HitCube ( 4, 0, 1.4f, 1.4f, 1 ) );
			hitCubes.Add ( new HitCube ( 4, 0, 2, 0, 0 ) );
			hitCubes.Add ( new HitCube ( 4, 0, 1.4f, -1.4f, 3 ) );
			hitCubes.Add ( new HitCube ( 4, 0, 0, -2, 4 ) );
			hitCubes.Add ( new HitCube ( 4, 0, -1.4f, -1.4f, 5 ) );
			hitCubes.Add ( new HitCube ( 4, 0, -2, 0, 6 ) );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public NamedZigZag ( float newPosX, float newPosY, float newAngleRad )
			:base ( 
				newPosX, newPosY, newAngleRad,
				BaseMaxHealth, MeshScale, ExclamationScale
			)
		{
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected override void initializeReward ()
		{
			// Boss reward arguments are passed through unchanged; their meaning depends on
			// createBossReward.
			createBossReward ( 0, 0, -1 , 1, -1 );
		}
	}
}
