/*
 * Provides the shared behavior for actors that move on a 2D plane. Update looks up the actor's
 * definition in CoreData.ActorDefs and calls updateImpl only once that lookup has succeeded, or
 * right away when DefName is empty. Walls are found through the collision triangle mesh: a point
 * inside some triangle is open space, and anything else counts as a wall hit. The movement,
 * turning and acceleration helpers change the Pos, Veloc, Angle and Quat fields inherited from
 * WorldObj directly. The sight checks first test distance, then the view cone, then a wall-blocked
 * line between the two actors.
 */
using System;
using System.Diagnostics.Contracts;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Rat;
using Rat.Ble;
using Rat.Fil;
using Rat.Gra;
using Rat.Mdl;
using Rat.Mot;
using Rat.Scn;
using Rat.Snd;
using Rat.Sys;
using Rat.Wnd;


namespace Marine.Actor
{
	public class WorldActor : WorldObj
	{
		public string DefName = "";
		/// <summary>
		/// Stays null until Update finds both the DefName entry and the ObjDefName entry. While it
		/// is null, setMotion does nothing.
		/// </summary>
		protected MarineObjDef DefRef = null;
		public string ObjDefName = "";

		/// <summary>
		/// The same Triangle2D is passed by ref to CheckInTriangle on every wall check.
		/// moveAlongWall reads its vertices as the triangle the actor was last inside.
		/// </summary>
		public Triangle2D LastTriangle = new Triangle2D(); //Inside()で確認した最終値、次回の中へ入っているか判定で優先して確認する

		public bool RemoveMe = false;
		/// <summary>
		/// Written by UpdateActivation. While it is false, CheckEnemyColl and seekCharInSight skip
		/// this actor when other actors scan CoreData.Chars.
		/// </summary>
		public bool Active = true;

		/// <summary>
		/// Side.None means CheckEnemyColl never treats this actor as an opponent.
		/// </summary>
		public Side FriendSide = Side.None;

		public WorldActor( Side newSide, string defName, string objDefName, bool texAlpha, bool verAlpha )
		{
			FriendSide = newSide;
			DefName = defName;
			ObjDefName = objDefName;
			MeshInfo.MeshName = objDefName;
			MeshInfo.HasTextureAlpha = texAlpha;
			MeshInfo.HasVertexAlpha = verAlpha;
		}

		public void Update( float subTime )
		{
			//先Defの紐付けの確認
			if( DefRef == null ) {
				if( CoreData.ActorDefs.ContainsKey( DefName ) ) {
					if( CoreData.ActorDefs[DefName].ObjeDefs.ContainsKey( ObjDefName ) ) {
						DefRef = CoreData.ActorDefs[DefName].ObjeDefs[ObjDefName];
						MotPosture = new Posture( DefRef.ArmatureDef );
					}
				}
			}
			// An empty DefName lets updateImpl run with no definition at all. A non-empty DefName
			// blocks updateImpl until DefRef has been resolved.
			if( DefName != "" ) {
				if( DefRef == null ) {
					return;
				}
			}

			updateImpl( subTime );
		}

		/// <summary>
		/// Hook for subclasses. Update calls it only after the definition check above has passed.
		/// </summary>
		protected virtual void updateImpl( float subTime )
		{

		}

		public void FaceTo( float subX, float subY )
		{
			// A near-zero direction vector is ignored, so the facing does not snap to an arbitrary
			// angle.
			if( Math.Abs( subX ) < 0.01f && Math.Abs( subY ) < 0.01f ) {
				return;
			}
			Angle.SetXY( subX, subY );
			shapeFishQuat();
		}

		public void FaceToGradually( float subX, float subY, float maxChange )
		{
			// FaceToGradually uses a smaller dead zone than FaceTo.
			if( Math.Abs( subX ) < 0.001f && Math.Abs( subY ) < 0.001f ) {
				return;
			}
			Angle.CloseTo( subX, subY, maxChange );
			shapeFishQuat();
		}

		protected void shapeFishQuat()
		{
			// Rotates by -90 degrees about the in-plane axis (Y, -X) built from the facing (X, Y).
			// For example, a facing of (1, 0) gives the axis (0, -1, 0).
			Quat = Quaternion.RotationAxis( new Vector3( Angle.GetY(), -1.0f * Angle.GetX(), 0.0f ), -FMath.PI * 0.5f );
		}

		/// <summary>
		/// Walks from a toward b in equal steps. The step count is length/10, with a minimum of 2.
		/// A length of 35 gives 3 steps, testing a, a+1/3 and a+2/3 of the way. On a hit, collPos
		/// is the first sample found inside a wall, not the exact point where the wall begins.
		/// </summary>
		public bool CheckWallCollLine( out Vector3 collPos, float aPosX, float aPosY, float bPosX, float bPosY )
		{
			collPos = new Vector3( aPosX, aPosY, 0.0f );

			//aからbに向けて、さらに細かいチェック
			float length = (float)Math.Sqrt( Calcu.Squares2D( aPosX, aPosY, bPosX, bPosY ) );
			int loop = (int)( length / 10.0f );
			if( loop < 2 ) loop = 2;
			for( int i = 0; i < loop; ++i )
			{
				//途中の点でのチェック
				bool result = CheckWallColl( collPos );
				if( result == true )
				{
					return true;
				}

				//まだ当たっていない事がわかったので、コリジョン点を移動
				collPos.X += ( bPosX - aPosX ) / loop;
				collPos.Y += ( bPosY - aPosY ) / loop;
			}

			//最後にゴール点(停止位置)でのチェック
			bool result2 = CheckWallCollision( bPosX, bPosY );
			if( result2 == true ) {
				//ゴールであたった時は停止位置へ移動※
				collPos.X = bPosX;
				collPos.Y = bPosY;
				return true;
			}

			return false;
		}

		//座標を指定して、当たり判定を行う
		public bool CheckWallColl( Vector3 newPos )
		{
			return CheckWallCollision( newPos.X, newPos.Y );
		}

		/// <summary>
		/// A point counts as a wall when it lies in no triangle. When CoreData.CollDef.Ref is null,
		/// every point is treated as a wall.
		/// </summary>
		public bool CheckWallCollision( float newPosX, float newPosY )
		{
			//前回の三角形と当たり判定を行う
			if( CoreData.CollDef.Ref != null && CoreData.CollDef.Ref.CheckInTriangle( ref LastTriangle, newPosX, newPosY ) ) {
				//どこかの三角形に入っている=壁に当たっていない
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the first overlap found in CoreData.Chars order. Actors with Side.None, actors
		/// on the same side as this one, and inactive actors are skipped. hit stays null when false
		/// is returned.
		/// </summary>
		public bool CheckEnemyColl( out Character hit, Vector3 newPos, float distance )
		{
			hit = null;
			foreach( var oba in CoreData.Chars )
			{
				if( oba.Active == true && oba.FriendSide != Side.None && oba.FriendSide != FriendSide ) {//戦う対象なら
					foreach( var cube in oba.hitCubes )
					{
						// The contact distance is this actor's radius plus the cube's radius. It
						// is compared squared in XY to avoid a square root.
						float dist = distance + cube.radius;
						if( Calcu.Squares2D( oba.Pos.X + cube.posX, oba.Pos.Y + cube.posY, newPos.X, newPos.Y )
							< dist * dist && Math.Abs( oba.Pos.Z - cube.posZ ) < dist ) {
							//当たり判定球が重なっている
							hit = oba;
							return true; //当たっている
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The bounds are strict, so an actor exactly on a min or max edge becomes inactive.
		/// </summary>
		public void UpdateActivation( float minX, float maxX, float minY, float maxY )
		{
			//一定範囲外は消す
			if( Pos.X > minX && Pos.X < maxX
				&& Pos.Y > minY && Pos.Y < maxY )
			{
				Active = true;
			}
			else
			{
				Active = false;
			}
		}

		/// <summary>
		/// Returns true when the target is a wall, and moves the actor only when it returns false.
		/// The test point always uses Z 0.
		/// </summary>
		public bool moveInSpcae( float subX, float subY )
		{
			float newPosX = Pos.X + subX;
			float newPosY = Pos.Y + subY;
			var newPos = new Vector3( newPosX, newPosY, 0.0f );
			bool result = CheckWallColl( newPos );
			if( !result )
			{
				Pos.X += subX;
				Pos.Y += subY;
			}
			return result;
		}

		/// <summary>
		/// Tries three stages in order: the direct move, then a slide along the triangle edge the
		/// step crosses, then a sideways step at plus or minus 90 degrees. If all of them hit a
		/// wall, Pos is left unchanged.
		/// </summary>
		protected void moveAlongWall( float subX, float subY )
		{
			float newPosX = Pos.X + subX;
			float newPosY = Pos.Y + subY;
			var newPos = new Vector3( newPosX, newPosY, 0.0f );

			//下の移動先に入る
			bool result = CheckWallColl( newPos );
			if( !result )
			{
				Pos.X += subX;
				Pos.Y += subY;
				return;
			}

			//あたったので速度方向の平行移動を試す

			float spd = (float)Math.Sqrt( subX * subX + subY * subY );
			float vecRad = Angle.CalcuRad( subX, subY );

			//境界線との当たり
			int[] lineNum = new int[2];
			float[] lineX = new float[2];
			float[] lineY = new float[2];
			// Reports up to two crossed edges of LastTriangle. Only entries with an index of 0 or
			// more are used. Edge n runs from vertex n to vertex (n+1) mod 3.
			var find = LastTriangle.CheckCrossPoint(
				ref lineNum[0], ref lineX[0], ref lineY[0],
				ref lineNum[1], ref lineX[1], ref lineY[1],
				Pos.X, Pos.Y, newPosX, newPosY );
			bool done = false;
			if( find )
			{
				for( int i = 0; i < 2; ++i )
				{
					if( lineNum[i] >= 0 )
					{
						//境界線に対し平行に移動を試してみる
						Vector3[] gpNT = LastTriangle.Vertex;
						float crossedSideRad = Angle.CalcuRad( gpNT[1].X - gpNT[0].X, gpNT[1].Y - gpNT[0].Y );
						if( lineNum[i] == 1 ) {
							crossedSideRad = Angle.CalcuRad( gpNT[2].X - gpNT[1].X, gpNT[2].Y - gpNT[1].Y );
						}
						if( lineNum[i] == 2 ) {
							crossedSideRad = Angle.CalcuRad( gpNT[0].X - gpNT[2].X, gpNT[0].Y - gpNT[2].Y );
						}
						// Picks whichever direction along the edge lies within 90 degrees of the
						// motion. For example, with an edge at 0 and motion at 135 degrees, the
						// difference is over 90, so the actor slides toward 180 degrees.
						float crossedSideSubed = Angle.GetSubRad( crossedSideRad, vecRad );
						if( Math.Abs( crossedSideSubed ) > Math.PI * 0.5 ) {
							newPos.X = Pos.X - Angle.CalcuX( crossedSideRad ) * spd;
							newPos.Y = Pos.Y - Angle.CalcuY( crossedSideRad ) * spd;
						}
						else {
							newPos.X = Pos.X + Angle.CalcuX( crossedSideRad ) * spd;
							newPos.Y = Pos.Y + Angle.CalcuY( crossedSideRad ) * spd;
						}

						result = CheckWallColl( newPos );
						if( !result ) {
							// Backs off by 1% of the original step against the motion.
							Pos.X = newPos.X - subX * 0.01f; //ベクトル通常化になぜか-subを使う
							Pos.Y = newPos.Y - subY * 0.01f;
							done = true;
							break;
						}
					}
				}
			}
			// Used when there is no crossed edge, or when every edge slide hit a wall. The +90
			// degree side is tried before the -90 degree side.
			if( !done ) {
				for( int i = 0; i < 2; ++i )
				{
					Angle oddLine = new Angle();
					oddLine.Rad = vecRad;
					if( i == 0 ) {
						oddLine.RotateDeg( 90.0f );
					}
					if( i == 1 ) {
						oddLine.RotateDeg( -90.0f );
					}
					newPos.X = Pos.X + oddLine.GetX() * spd;
					newPos.Y = Pos.Y + oddLine.GetY() * spd;

					result = CheckWallColl( newPos );
					if( !result )
					{
						Pos.X = newPos.X;
						Pos.Y = newPos.Y;
						done = true;
						return;
					}
				}
			}
			//あらゆる方向の平行移動に失敗した、完全に挟まれている
		}

		protected void updateAnimation( float time )
		{
			// MotPosture only exists after Update has bound a definition.
			if( MotPosture == null ) {
				return;
			}
			MotPosture.Progress( time );
		}

		protected void setMotion( string motName, float newTime, bool reset, bool repeat )
		{
			if( DefRef == null ){
				return;
			}
			if( MotPosture == null ) {
				return;
			}
			// Stop is used when the motion does not repeat.
			RepeatMode rep = RepeatMode.Stop;
			if( repeat == true ) {
				rep = RepeatMode.Repeat;
			}
			// Both branches start the motion at time 0. motName has to be a key of DefRef.Motions.
			if( reset == true ) {
				MotPosture.SetMotionWithReset( DefRef.Motions[motName], 0.0f, rep );
			}
			else {
				MotPosture.SetMotionNoReset( DefRef.Motions[motName], 0.0f, rep );
			}
		}

		/// <summary>
		/// Shortens the XY velocity by speedChange while keeping its direction, and leaves Z alone.
		/// For example, a speed of 5 with a change of 2 becomes 3, and a speed below the change
		/// becomes 0.
		/// </summary>
		protected void reduceSpeed( float speedChange )
		{
			float rad = Angle.CalcuRad( Veloc.X, Veloc.Y );
			float speed = (float)Math.Sqrt( Veloc.X * Veloc.X + Veloc.Y * Veloc.Y );
			if( speed < speedChange ) {
				Veloc.X = 0.0f;
				Veloc.Y = 0.0f;
				return;
			}
			Veloc.X = ( speed - speedChange ) * Angle.CalcuX( rad );
			Veloc.Y = ( speed - speedChange ) * Angle.CalcuY( rad );
		}

		protected void accelerateToWorldPos( float posX, float posY, float speedChange, float maxSpeed )
		{
			accelerateToLocalPos( posX - Pos.X, posY - Pos.Y, speedChange, maxSpeed );
		}

		/// <summary>
		/// Adds speedChange toward the offset. When the result is faster than maxSpeed, the whole
		/// velocity is replaced by maxSpeed aimed straight at the target, which drops any sideways
		/// drift. Note that the Length check includes Z.
		/// </summary>
		protected void accelerateToLocalPos( float posX, float posY, float speedChange, float maxSpeed )
		{
			float rad = Angle.CalcuRad( posX, posY );
			Veloc.X += Angle.CalcuX( rad ) * speedChange;
			Veloc.Y += Angle.CalcuY( rad ) * speedChange;
			if( Veloc.Length() > maxSpeed )
			{
				Veloc.X = Angle.CalcuX( rad ) * maxSpeed;
				Veloc.Y = Angle.CalcuY( rad ) * maxSpeed;
			}
		}

		/// <summary>
		/// Same clamping rule as accelerateToLocalPos, but along the current facing.
		/// </summary>
		protected void accelerateForward( float speedChange, float maxSpeed )
		{
			Veloc.X += Angle.GetX() * speedChange;
			Veloc.Y += Angle.GetY() * speedChange;
			if( Veloc.Length() > maxSpeed ) {
				Veloc.X = Angle.GetX() * maxSpeed;
				Veloc.Y = Angle.GetY() * maxSpeed;
			}
		}

		/// <summary>
		/// The cheapest test runs first. The cone is measured around this actor's Angle, not the
		/// direction of the head point. A halfAngleDeg of 45 gives a 90 degree cone.
		/// </summary>
		protected bool isActorInSight( WorldActor actor, float headX, float headY, float maxDistance, float halfAngleDeg )
		{
			//最大距離fより外なら見えない
			if( Calcu.Squares2D( headX, headY, actor.Pos.X, actor.Pos.Y ) > maxDistance * maxDistance ) {
				return false;
			}

			//向いている方向に対し、座標が範囲外なら見えない

			//頭から相手への向き
			float rad = Angle.CalcuRad( actor.Pos.X - headX, actor.Pos.Y - headY );
			//それの差分
			float subRad = Angle.GetSubRad( Angle.Rad, rad );
			//角度外なら見えない
			if( Math.Abs( subRad ) > FMath.PI * halfAngleDeg / 180.0f ) {
				return false;
			}

			//壁にかかっているなら
			Vector3 hitPos;
			bool wallHit = CheckWallCollLine( out hitPos, headX, headY, actor.Pos.X, actor.Pos.Y );
			if( wallHit ) {
				return false;
			}

			return true;
		}

		/// <param name="seekSide">探す味方</param>
		/// <param name="seekNearest">距離が近い方を求める</param> 
		protected Character seekCharInSight( Side seekSide, float maxDistance, float halfAngleDeg, bool seekNearest )
		{
			Character findObj = null;
			float findDistance = 0.0f;

			//シーン中のObjのループ
			foreach( var oba in CoreData.Chars )
			{
				if( oba.Active == true && oba.FriendSide == seekSide ) {//探す陣営ならば
					//このオブジェクトが見えるか
					bool hit = isActorInSight( oba, Pos.X, Pos.Y, maxDistance, halfAngleDeg );
					if( hit == true ) {
						//一番近いのを求める
						if( seekNearest == true ) {
							float distance = Calcu.Squares2D( Pos.X, Pos.Y, oba.Pos.X, oba.Pos.Y );
							if( findObj == null || distance < findDistance ) {
								findObj = oba;
								findDistance = distance;
							}
						}

						//最初に見つけたのを返す
						if( seekNearest == false ) {
							return oba;
						}
					}
				}
			}
			return findObj; //見つからなければnull
		}
	}
}
