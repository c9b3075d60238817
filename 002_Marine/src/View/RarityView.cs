/*
 * Shows a rarity rating as a row of star sprites. The constructor builds `limit` stars as
 * sub-windows, and SetRarity gives the first val stars rank colours and the rest colour 2.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Marine.View
{
	public class RarityView : Rat.Wnd.WindowBase
	{
		public class Star : Rat.Wnd.WindowBase
		{
			public Star()
			{
				MeshName = "ViewSprite";
				HasSprite = true;
				this.Left = -( VSDefs.Star.W / 2.0f );
				this.Right = ( VSDefs.Star.W / 2.0f );
				this.Bottom = -( VSDefs.Star.H / 2.0f );
				this.Top = ( VSDefs.Star.H / 2.0f );
				this.SpriteU = VSDefs.Star.U;
				this.SpriteV = VSDefs.Star.V;
				this.UWidth = VSDefs.Star.W;
				this.VWidth = VSDefs.Star.H;
				SetColor( 0 );
			}

			/// <summary>
			/// An ID of -1 gives white. Any other ID looks up SIView's colour, whose elements 1 to
			/// 3 become R, G and B.
			/// </summary>
			public void SetColor( int col_id )
			{
				float[] Color;
				if( col_id == -1 )
				{
					Color = new float[]{ 1.0f, 1.0f, 1.0f, 1.0f };
				}
				else
				{
					Color = VSDefs.SIView.GetCol4( col_id );
				}
				this.ColorR = Color[ 1 ];
				this.ColorG = Color[ 2 ];
				this.ColorB = Color[ 3 ];
			}
		}

		private List< Star > Stars = new List<Star>();

		public RarityView( int limit )
		{
			MeshName = "ViewSprite";
			this.Left = 0;
			this.Right = 200;
			this.Bottom = -200;
			this.Top = 0;
			HasSprite = false;
			this.ScaleX = 1.0f;
			this.ScaleY = 1.0f;
			this.AlignH = Rat.AlignH.Center;
			this.AlignV = Rat.AlignV.Center;

			for( int index = 0; index < limit; index ++ )
			{
				Star newStar = new Star();
				// Stars are placed W − 3 apart, so neighbouring stars overlap by 3 units.
				newStar.PosX = index * ( VSDefs.Star.W - 3.0f );
				newStar.PosY = 0.0f;
				newStar.Mount = this;
				this.SubWindow.Add( newStar );
				Stars.Add( newStar );
			}
			SetRarity( 0 );
		}

		/// <summary>
		/// Example with five stars and val = 2: stars 0 and 1 get rank colours 1 and 2, and stars 2
		/// to 4 get colour 2. A val of 0 or less gives every star colour 2.
		/// </summary>
		public void SetRarity( int val )
		{
			int rank = 1;
			bool color_enable = true;
			foreach( Star item in Stars )
			{
				if( val <= 0 )color_enable = false;

				if( color_enable )
				{
					VSDefs.Color.SetRankCol( item, rank );
					rank ++;
				}
				else
				{
					item.SetColor( 2 );
				}
				val --;
			}
		}
	}
}
