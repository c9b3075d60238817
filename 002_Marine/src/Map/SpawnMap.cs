/*
 * Loads markers from a model file into a 25 by 25 grid of SpawnArea cells. LoadFromFile walks
 * every material of every object and picks a marker kind from the first two characters of the
 * material name. Each triangle of a matching material becomes one point: createPosAndAngle gives
 * it a position and facing, while createLineAndPoint splits a current triangle into a line and a
 * separate point. Each add method maps the point's position to a cell, clamps the cell to the grid
 * and appends the point to that cell's list for its kind.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using System.IO;

namespace Marine.Map
{
  public class SpawnMap
  {
    /// <summary>
    /// Set only at the end of LoadFromFile, so an exception while reading the file leaves it false.
    /// </summary>
    public bool Loaded = false;
    /// <summary>
    /// Row-first grid: Areas[y][x] is column x of row y.
    /// </summary>
    public List<List<SpawnArea>> Areas = new List<List<SpawnArea>>();

    public SpawnMap()
    {
      // All 625 cells exist before loading, so any index clamped to 0..24 can be used directly.
      for( int y = 0; y < 25; y++ )
      {
        this.Areas.Add( new List<SpawnArea>() );
        for( int x = 0; x < 25; x++ )
        {
          this.Areas[y].Add( new SpawnArea() );
        }
      }
    }

    public void LoadFromFile( string filePath )
    {
      // The model is opened from under /Application/Data/, while SourcePath gets filePath without
      // that prefix.
      string _path = Path.Combine( "/Application/Data/", filePath );
      Rat.Ble.BleParseOption _parseOption = new Rat.Ble.BleParseOption();
      _parseOption.SourcePath = filePath;
      _parseOption.Offset = new Vector3( 0, 0, 0 );
      _parseOption.ConvertAxis = true;
      Rat.Ble.BleModel _model = new Rat.Ble.BleModel( _path, _parseOption );

      // One counter for the whole load. Each point of any kind advances it, so enemy, camp, weapon
      // and scale points get distinct IDs. Artifact and music points take their ID from the
      // material name but still advance the counter.
      int _id = 0;
      List<string> _objs = _model.GetObjectNames();
      foreach( string _objName in _objs )
      {
        List<string> _mats = _model.GetMaterialNames( _objName );
        foreach( string _matName in _mats )
        {
          // Every material name needs at least two characters, because Substring(0, 2) throws on
          // shorter names. For '@E' the rest of the name must parse as an integer, e.g. '@E12'
          // gives EnemyDefIndex 12.
          if( _matName.Substring( 0, 2 ) == "@E" )
          {
            List<float> _verts = new List<float>();
            // _verts is read six floats at a time, as three x,y pairs per triangle, so each
            // triangle yields exactly one point.
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _X, _Y, _R;
              this.createPosAndAngle( out _X, out _Y, out _R,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              SpawnPoint _newPoint = new SpawnPoint();
              _newPoint.ID = _id;
              _newPoint.EnemyDefIndex = int.Parse( _matName.Substring( 2 ) );
              _newPoint.AngleRad = _R;
              _newPoint.PosX = _X;
              _newPoint.PosY = _Y;
              _id++;
              this.addEnemyPoint( _newPoint );
            }
          }
          // '@Current' also starts with '@C', so it is excluded here and handled by the equality
          // test further down.
          if( _matName != "@Current" )
          {
            if( _matName.Substring( 0, 2 ) == "@C" )
            {
              List<float> _verts = new List<float>();
              _model.CreateTriangles( ref _verts, _objName, _matName );

              for( int i = 0; i < _verts.Count; i += 6 )
              {
                float _X, _Y, _R;
                this.createPosAndAngle( out _X, out _Y, out _R,
                  _verts[i  ], _verts[i+1],
                  _verts[i+2], _verts[i+3],
                  _verts[i+4], _verts[i+5] );

                CampPoint _newPoint = new CampPoint();
                _newPoint.ID = _id;
                _newPoint.PosX = _X;
                _newPoint.PosY = _Y;
                _id++;
                this.addCampPoint( _newPoint );
              }
            }
          }
          // Both prefixes make weapon points and parse the trailing number as WeaponDefIndex; only
          // '@U' sets IsUnique.
          if( _matName.Substring( 0, 2 ) == "@W" || _matName.Substring( 0, 2 ) == "@U" )
          {
            List<float> _verts = new List<float>();
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _X, _Y, _R;
              this.createPosAndAngle( out _X, out _Y, out _R,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              WeaponPoint _newPoint = new WeaponPoint();
              _newPoint.ID = _id;
              if( _matName.Substring( 0, 2 ) == "@U" )
                _newPoint.IsUnique = true;
              _newPoint.WeaponDefIndex = int.Parse( _matName.Substring( 2 ) );
              _newPoint.PosX = _X;
              _newPoint.PosY = _Y;
              _id++;
              this.addWeaponPoint( _newPoint );
            }
          }
          if( _matName.Substring( 0, 2 ) == "@S" )
          {
            List<float> _verts = new List<float>();
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _X, _Y, _R;
              this.createPosAndAngle( out _X, out _Y, out _R,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              ScalePoint _newPoint = new ScalePoint();
              _newPoint.ID = _id;
              _newPoint.PosX = _X;
              _newPoint.PosY = _Y;
              _id++;
              this.addScalePoint( _newPoint );
            }
          }
          if( _matName.Substring( 0, 2 ) == "@A" )
          {
            List<float> _verts = new List<float>();
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _X, _Y, _R;
              this.createPosAndAngle( out _X, out _Y, out _R,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              ArtifactPoint _newPoint = new ArtifactPoint();
              // '@A3' gives ID 3 for every triangle of that material, so several artifact points
              // can share one ID.
              _newPoint.ID = int.Parse( _matName.Substring( 2 ) );
              _newPoint.PosX = _X;
              _newPoint.PosY = _Y;
              _id++;
              this.addArtifactPoint( _newPoint );
            }
          }
          if( _matName.Substring( 0, 2 ) == "@M" )
          {
            List<float> _verts = new List<float>();
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _X, _Y, _R;
              this.createPosAndAngle( out _X, out _Y, out _R,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              MusicPoint _newPoint = new MusicPoint();
              _newPoint.ID = int.Parse( _matName.Substring( 2 ) );
              _newPoint.PosX = _X;
              _newPoint.PosY = _Y;
              _id++;
              this.addMusicPoint( _newPoint );
            }
          }

          // 海流登録
          if( _matName == "@Current" )
          {
            // Each current triangle becomes a CurrentPoint built from a line segment and a
            // separate point, not from a position and angle.
            List<float> _verts = new List<float>();
            _model.CreateTriangles( ref _verts, _objName, _matName );

            for( int i = 0; i < _verts.Count; i += 6 )
            {
              float _lineX0, _lineY0, _lineX1, _lineY1, _pointX, _pointY;
              this.createLineAndPoint( out _lineX0, out _lineY0, out _lineX1, out _lineY1, out _pointX, out _pointY,
                _verts[i  ], _verts[i+1],
                _verts[i+2], _verts[i+3],
                _verts[i+4], _verts[i+5] );

              CurrentPoint _newPoint = new Marine.Map.CurrentPoint
                ( _lineX0, _lineY0,
                  _lineX1, _lineY1,
                  _pointX, _pointY );
              this.addCurrentPoint( _newPoint );
            }
          }
        }
      }

      this.Loaded = true;
    }

    private void addEnemyPoint( SpawnPoint newPoint )
    {
      // Indices from MapDef are clamped to the nearest edge cell instead of being dropped, e.g. -3
      // becomes 0 and 31 becomes 24.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].EPoints.Add( newPoint );
    }

    private void addCampPoint( CampPoint newPoint )
    {
      // Same mapping and clamping as for enemy points, appended to the cell's camp list.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].CPoints.Add( newPoint );
    }

    private void addWeaponPoint( WeaponPoint newPoint )
    {
      // Same mapping and clamping, appended to the weapon list.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].WPoints.Add( newPoint );
    }

    private void addScalePoint( ScalePoint newPoint )
    {
      // Same mapping and clamping, appended to the scale list.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].SPoints.Add( newPoint );
    }

    private void addArtifactPoint( ArtifactPoint newPoint )
    {
      // Same mapping and clamping, appended to the artifact list.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].APoints.Add( newPoint );
    }

    private void addMusicPoint( MusicPoint newPoint )
    {
      // Same mapping and clamping, appended to the music list.
      int _indexableX = MapDef.XToIndex( newPoint.PosX );
      int _indexableY = MapDef.YToIndex( newPoint.PosY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].MPoints.Add( newPoint );
    }

    private void addCurrentPoint( CurrentPoint newPoint )
    {
      // A current is filed by its separate point, not by either end of its line.
      int _indexableX = MapDef.XToIndex( newPoint.PointX );
      int _indexableY = MapDef.YToIndex( newPoint.PointY );

      if( _indexableX < 0 )
        _indexableX = 0;
      if( _indexableX > 24 )
        _indexableX = 24;
      if( _indexableY < 0 )
        _indexableY = 0;
      if( _indexableY > 24 )
        _indexableY = 24;

      this.Areas[_indexableY][_indexableX].CurrentPoints.Add( newPoint );
    }

    /// <summary>
    /// _squares[k] holds Squares2D for the edge that does not touch vertex k. The position is the
    /// vertex facing the largest value, the back vertex is the one facing the smallest, and rad is
    /// the angle of the vector from position to back. The comparisons are strict, so ties go to the
    /// lower index. If all three values are equal, both picks are vertex 0 and the vector is zero.
    /// </summary>
    private void createPosAndAngle( out float posX, out float posY, out float rad,
      float x0, float y0,
      float x1, float y1,
      float x2, float y2 )
    {
      float[] _squares = new float[3];
      _squares[2] = Rat.Calcu.Squares2D( x0, y0, x1, y1 );
      _squares[0] = Rat.Calcu.Squares2D( x1, y1, x2, y2 );
      _squares[1] = Rat.Calcu.Squares2D( x2, y2, x0, y0 );
      int _topSquareIndex = 0;
      int _btmSquareIndex = 0;
      // For the values {9, 104, 101} the loop ends with top 1 and bottom 0, so the position is
      // (x1, y1) and the angle points toward (x0, y0).
      for( int j = 0; j < 3; j++ )
      {
        if( _squares[j] > _squares[_topSquareIndex] )
          _topSquareIndex = j;
        if( _squares[j] < _squares[_btmSquareIndex] )
          _btmSquareIndex = j;
      }
      posX = x0; if( _topSquareIndex == 0 ) posX = x0;
                 if( _topSquareIndex == 1 ) posX = x1;
                 if( _topSquareIndex == 2 ) posX = x2;
      posY = y0; if( _topSquareIndex == 0 ) posY = y0;
                 if( _topSquareIndex == 1 ) posY = y1;
                 if( _topSquareIndex == 2 ) posY = y2;
      float _backX = x0; if( _btmSquareIndex == 0 ) _backX = x0;
                         if( _btmSquareIndex == 1 ) _backX = x1;
                         if( _btmSquareIndex == 2 ) _backX = x2;
      float _backY = y0; if( _btmSquareIndex == 0 ) _backY = y0;
                         if( _btmSquareIndex == 1 ) _backY = y1;
                         if( _btmSquareIndex == 2 ) _backY = y2;
      rad = Rat.Angle.CalcuRad( _backX - posX, _backY - posY );
    }

    /// <summary>
    /// The edge with the smallest Squares2D value becomes the line and the vertex facing it becomes
    /// the point. The order of the line's ends depends on which edge wins: (v1, v2), (v0, v2) or
    /// (v1, v0).
    /// </summary>
    private void createLineAndPoint( out float line0X, out float line0Y,
      out float line1X, out float line1Y,
      out float pointX, out float pointY,
      float x0, float y0,
      float x1, float y1,
      float x2, float y2 )
    {
      float[] _squares = new float[3];
      _squares[2] = Rat.Calcu.Squares2D( x0, y0, x1, y1 );
      _squares[0] = Rat.Calcu.Squares2D( x1, y1, x2, y2 );
      _squares[1] = Rat.Calcu.Squares2D( x2, y2, x0, y0 );
      int _topSquareIndex = 0;
      int _btmSquareIndex = 0;
      for( int j = 0; j < 3; j++ )
      {
        if( _squares[j] > _squares[_topSquareIndex] )
          _topSquareIndex = j;
        if( _squares[j] < _squares[_btmSquareIndex] )
          _btmSquareIndex = j;
      }

      // For the values {4, 50, 60} the bottom index is 0, so the line runs from (x1, y1) to (x2,
      // y2) and the point is (x0, y0).
      if( _btmSquareIndex == 0 )
      {
        line0X = x1;
        line0Y = y1;
        line1X = x2;
        line1Y = y2;
        pointX = x0;
        pointY = y0;
        return;
      }
      if( _btmSquareIndex == 1 )
      {
        line0X = x0;
        line0Y = y0;
        line1X = x2;
        line1Y = y2;
        pointX = x1;
        pointY = y1;
        return;
      }
      else
      {
        // Reached only for a bottom index of 2, which makes the line run from v1 to v0.
        line0X = x1;
        line0Y = y1;
        line1X = x0;
        line1Y = y0;
        pointX = x2;
        pointY = y2;
        return;
      }
    }

  }

}
