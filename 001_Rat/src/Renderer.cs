/*
 * Collects draw commands from other threads into a fixed array of pre-allocated request slots, and
 * replays the newest finished one on the render thread through a single GraphicsContext. Callers
 * get the singleton from Instance() and call Initialize first, because the context, shaders, frame
 * buffers and request slots are all created there. Each frame a producer calls
 * BeginNewRenderRequest, then AddRenderRequestGroup followed by AddMeshRenderRequest or
 * AddMeshRenderRequestWithMot, then EndNewRenderRequest. Meanwhile Render takes the valid slot,
 * draws it and swaps buffers. Queued mesh sources are built in UpdateLoad, and sprite sources are
 * built at the start of each Render. Six lock objects guard the shared lists and slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

namespace Rat
{
	namespace Gra
	{
    /// <summary>
    /// 描画を行うクラス。
    /// スレッドセーフ！！！
    /// </summary>
		public class Renderer : IDisposable
		{
      /// <summary>
      /// Keys into the shaders table. Each ID is registered in Initialize with a shader file and
      /// HasMat, HasAnimMat and HasColor flags, and those flags fix the uniform layout procRender
      /// writes for that shader.
      /// </summary>
      public enum ShaderID
      {
        Skin = 0,

        SkinColor,

        SkinFill,

        Simple,

        VColor,

        Sprite,

        SpriteColor,

        SpriteFill,

        SpriteMaineShadow,
      }

#region 各種同期用のロック。
      /// <summary>
      /// Held across Initialize, Dispose, UpdateLoad, ClearMesh, LoadShader, IsLoadedShader and
      /// Render, so loading and drawing never overlap. texList has no lock of its own; every shown
      /// access to it runs under this lock, including the calls to createMesh that come from
      /// UpdateLoad and Render.
      /// </summary>
      private object mainSync = new object();

      /// <summary>
      /// Guards meshList. UpdateLoad nests meshSourceSync inside this lock, so any new code that
      /// needs both locks must take them in that same order.
      /// </summary>
      private object meshListSync = new object();

      /// <summary>
      /// Guards the meshSources queue, the meshMushHave list and the loadAll flag.
      /// </summary>
      private object meshSourceSync = new object();

      /// <summary>
      /// Guards spriteMeshSources, which AddSpriteMeshSource fills and loadAllSprite drains.
      /// </summary>
      private object spriteMeshSourceSync = new object();

      /// <summary>
      /// Guards the renderRequest slots, including their Valid and Drawing flags, and
      /// renderRequestAdding.
      /// </summary>
      private object drawRequestSync = new object();

      /// <summary>
      /// Guards drawStatus, so GetDrawStatus reads all twelve timing values as one consistent set
      /// while Render and UpdateLoad record times.
      /// </summary>
      private object drawStatusSync = new object();
#endregion

      /// <summary>
      /// Started in Initialize. Every time stored in drawStatus and MeshEntry.LoadTimeMs is in
      /// milliseconds read from this one stopwatch.
      /// </summary>
      private Stopwatch stopwatch = new Stopwatch();

      /// <summary>
      /// Render関係の実行状態。
      /// </summary>
      private DrawStatus drawStatus = new DrawStatus();

      /// <summary>
      /// 読み込んだシェーダ。
      /// </summary>
      private DisposableDict<ShaderID, ShaderUnit> shaders = new DisposableDict<ShaderID, ShaderUnit>();

#region GraphicsContext によって保持されないデータ。各種データリスト

      /// <summary>
      /// メッシュのリスト。
      /// </summary>
      private DisposableDict<string, MeshEntry> meshList = new DisposableDict<string, MeshEntry>();

      /// <summary>
      /// テクスチャのリスト。
      /// </summary>
      private DisposableDict<string, TexEntry> texList = new DisposableDict<string, TexEntry>();

      /// <summary>
      /// 特殊用途のフレームバッファのリスト。
      /// </summary>
      private DisposableDict<string, FrameBuffEntry> frameBuffList = new DisposableDict<string, FrameBuffEntry>();

      /// <summary>
      /// 保持しておきたいメッシュのリスト。
      /// </summary>
      private List<string> meshMushHave = new List<string>();

      /// <summary>
      /// メッシュの読み込み元のリスト。
      /// </summary>
      private Queue<MeshSource> meshSources = new Queue<MeshSource>();

      /// <summary>
      /// スプライトの読み込み元となるリスト。
      /// updateでは読み込まず、renderで読み込む。
      /// </summary>
      private List<MeshSource> spriteMeshSources = new List<MeshSource>();
#endregion

#region テクスチャ以外のリソース
      /// <summary>
      /// シャドウのテクスチャID
      /// </summary>
      public const string shadowTexID = "ShadowTex";

      /// <summary>
      /// ２次シャドウのテクスチャID
      /// </summary>
      public const string shadowTex2ID = "ShadowTex2";

      /// <summary>
      /// メインのフレームバッファのID
      /// </summary>
      public const string DefFrameBuffID = "DefFrameBuff";

      /// <summary>
      /// シャドウのフレームバッファのID
      /// </summary>
      public const string ShadowFrameBuffID = "ShadowFrameBuff";

      /// <summary>
      /// ２次シャドウのフレームバッファのID
      /// </summary>
      public const string ShadowFrameBuff2ID = "ShadowFrameBuff2";
#endregion

#region 各種変数。

      /// <summary>
      /// RenderRequest のバッファ。
      /// </summary>
      private RenderRequest[] renderRequest;

      /// <summary>
      /// 追加している RenderRequest の番号。
      /// </summary>
      private int renderRequestAdding;
#endregion

      /// <summary>
      /// コンストラクタ。
      /// </summary>
      private Renderer()
      {
      }

      /// <summary>
      /// Maps a projected X in the range -1..1 onto 0..screenW pixels. For example, with screenW =
      /// 960, projX = -1 gives 0, projX = 0 gives 480 and projX = 1 gives 960; values outside -1..1
      /// land off screen.
      /// </summary>
      public static float ProjToScreenX(int screenW, float projX)
      {
        return (screenW*(projX + 1) / 2);
      }

      /// <summary>
      /// Uses the same mapping as ProjToScreenX without flipping the axis, so projY = 1 gives
      /// screenH. For example, with screenH = 544, projY = 0 gives 272.
      /// </summary>
      public static float ProjToScreenY(int screenH, float projY)
      {
        return (screenH*(projY + 1) / 2);
      }
      
      /// <summary>
      /// 初期化。スレッドセーフでない。
      /// </summary>
      /// <param name="screenWidth">スクリーンの幅</param>
      /// <param name="screenHeight">スクリーンの高さ</param>
      /// <param name="vCounts">各VertexSetごとの初期バッファサイズ</param>
      /// <param name="iCounts">各VertexSetごとの初期バッファサイズ</param>
      /// <param name="buffCounts">各VertexSetごとの初期バッファサイズ</param>
      /// <param name="requestBuffLength">リクエストバッファの長さ</param>
      /// <param name="requestGroupBuffLength">リクエストグループバッファの長さ</param>
      /// <param name="requestMeshBuffLength">リクエスト単位メッシュバッファの長さ</param>
      /// <param name="requestMotMatBuffLength">リクエスト単位モーションバッファの長さ</param>
      public void Initialize(
          int screenWidth, 
          int screenHeight,
          List<VertexSet> vSets,
          List<bool> hasIndex,
          List<List<int>> vCounts,
          List<List<int>> iCounts,
          List<List<int>> buffCounts,
          int requestBuffLength,
          int requestGroupBuffLength,
          int requestMeshBuffLength,
          int requestMotMatBuffLength)
      {
        // All creation happens under mainSync so no UpdateLoad or Render can run against
        // half-built tables; the method is still meant to be called once, before any other use.
        lock (mainSync)
        {
          stopwatch.Start();

          // The single context that every later draw, clear and buffer swap in this class goes
          // through; Dispose releases it.
          graContext = new GraphicsContext(screenWidth, screenHeight, PixelFormat.None, PixelFormat.None, MultiSampleMode.None);

          // 各種シェーダを登録。

          ShaderUnit newSource;

          // Each entry only records the file path, vertex layout and uniform flags. No
          // ShaderProgram is built here; one is created later by UpdateLoad after LoadShader, or
          // on first use in procRender.
          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/Skin.cgx";
          newSource.HasMat = true;
          newSource.HasAnimMat = true;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PUCW;
          shaders.Add(ShaderID.Skin, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/SkinColor.cgx";
          newSource.HasMat = true;
          newSource.HasAnimMat = true;
          newSource.HasColor = true;
          newSource.vSet = VertexSet.PUCW;
          shaders.Add(ShaderID.SkinColor, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/SkinFill.cgx";
          newSource.HasMat = true;
          newSource.HasAnimMat = true;
          newSource.HasColor = true;
          newSource.vSet = VertexSet.PUCW;
          shaders.Add(ShaderID.SkinFill, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/Simple.cgx";
          newSource.HasMat = true;
          newSource.HasAnimMat = false;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PU;
          shaders.Add(ShaderID.Simple, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/VColor.cgx";
          newSource.HasMat = true;
          newSource.HasAnimMat = false;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PUC;
          shaders.Add(ShaderID.VColor, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/Sprite.cgx";
          newSource.HasMat = false;
          newSource.HasAnimMat = false;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PU;
          shaders.Add(ShaderID.Sprite, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/SpriteColor.cgx";
          newSource.HasMat = false;
          newSource.HasAnimMat = false;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PUC;
          shaders.Add(ShaderID.SpriteColor, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/SpriteFill.cgx";
          newSource.HasMat = false;
          newSource.HasAnimMat = false;
          newSource.HasColor = true;
          newSource.vSet = VertexSet.PU;
          shaders.Add(ShaderID.SpriteFill, newSource);

          newSource = new ShaderUnit();
          newSource.FilePath = "/Application/shaders/SpriteMarineShadow.cgx";
          newSource.HasMat = false;
          newSource.HasAnimMat = false;
          newSource.HasColor = false;
          newSource.vSet = VertexSet.PU;
          shaders.Add(ShaderID.SpriteMaineShadow, newSource);

          // Vertex buffer pools are kept in two tables keyed by whether the buffers use indices:
          // false for non-indexed, true for indexed.
          VBPoolList.Lists.Add(false, new DisposableDict<VertexSet, VBufferPool>());
          VBPoolList.Lists.Add(true, new DisposableDict<VertexSet, VBufferPool>());

          // バッファプールを作成。

          for (int i = 0; i < vSets.Count; i++)
          {
            // vSets, hasIndex, vCounts, iCounts and buffCounts are parallel lists read at the same
            // index i, so every list needs at least vSets.Count entries.
            VBPoolList.Lists[hasIndex[i]].Add(
                vSets[i],
                new VBufferPool(vSets[i], hasIndex[i], vCounts[i], iCounts[i], buffCounts[i]));
          }
          
          // メインのフレームバッファのエントリを作成。

          FrameBuff buff = new FrameBuff();
          // The context's own frame buffer is registered under DefFrameBuffID. Its width and
          // height also size the viewport whenever a group names no frame buffer.
          buff.Buffer = graContext.GetFrameBuffer();
          buff.Width = buff.Buffer.Width;
          buff.Height = buff.Buffer.Height;

          FrameBuffEntry entry = new FrameBuffEntry();
          entry.Name = DefFrameBuffID;
          entry.Buffs = buff;

          frameBuffList.Add(DefFrameBuffID, entry);

          // Builds the two shadow targets. On pass 0 it uses ShadowFrameBuffID with shadowTexID,
          // and on pass 1 it uses ShadowFrameBuff2ID with shadowTex2ID.
          for (int i = 0; i < 2; i++)
          {
            FrameBuffEntry newEntry = new FrameBuffEntry();
            newEntry.Name = ShadowFrameBuffID;

            if (i == 0)
            {
              newEntry.Name = ShadowFrameBuffID;
            }

            if (i == 1)
            {
              newEntry.Name = ShadowFrameBuff2ID;
            }

            string newTexID = shadowTexID;

            if (i == 0)
            {
              newTexID = shadowTexID;
            }

            if (i == 1)
            {
              newTexID = shadowTex2ID;
            }

            TexEntry newTex = new TexEntry();
            // A 512×512 RGBA texture created as renderable so it can be a colour target.
            // ClampToEdge keeps lookups near the border from wrapping to the other side.
            Texture2D shadowTex = new Texture2D(512, 512, false, PixelFormat.Rgba, PixelBufferOption.Renderable);
            ((Texture)shadowTex).SetWrap(TextureWrapMode.ClampToEdge);
            newTex.SetTexture(shadowTex);
            // The shadow texture is stored in texList under its ID. A mesh part whose TexID equals
            // it samples what was rendered into the shadow buffer, and createMesh never tries to
            // load that ID from a file because it is already present.
            texList.Add(newTexID, newTex);

            FrameBuff newFrameBuffer = new FrameBuff();
            newFrameBuffer.Width = 512;
            newFrameBuffer.Height = 512;
            newFrameBuffer.TexID = newTexID;
            // Renders into mip level 0 of the shadow texture; the frame buffer gets this as its
            // colour target only, with no depth target set here.
            newFrameBuffer.Target = new RenderTarget(shadowTex, 0);
            newFrameBuffer.Buffer = new FrameBuffer();
            newFrameBuffer.Buffer.SetColorTarget(newFrameBuffer.Target);

            newEntry.Buffs = newFrameBuffer;

            frameBuffList.Add(newEntry.Name, newEntry);
          }

          // 描画リクエストを作成。

          renderRequest = new RenderRequest[requestBuffLength];

          // Every slot is allocated once with fixed group, mesh and motion-matrix capacities. The
          // Add methods drop input that does not fit instead of growing the buffers.
          for (int i = 0; i < requestBuffLength; i++)
          {
            renderRequest[i] = new RenderRequest(
                requestGroupBuffLength,
                requestMeshBuffLength,
                requestMotMatBuffLength);
          }
        }
      }

      /// <summary>
      /// GraphicsContext は自分がリソースを開放するまで勝手に消えない。
      /// </summary>
      public void Dispose()
      {
        lock (mainSync)
        {
          // Only the GraphicsContext is released here; the mesh, texture, frame buffer and shader
          // tables are not disposed by this method.
          graContext.Dispose();
        }
      }

      public void GetDrawStatus(
          out float average,
          out float shortest,
          out float longest,
          out float loadAverage,
          out float loadShortest,
          out float loadLongest,
          out float loadSpriteAverage,
          out float loadSpriteShortest,
          out float loadSpriteLongest,
          out float renderAverage,
          out float renderShortest,
          out float renderLongest)
      {
        // All twelve values are copied under one lock, so the frame, load, sprite-load and render
        // figures come from the same moment.
        lock (drawStatusSync)
        {
          average = drawStatus.FrameTime.Average;
          shortest = drawStatus.FrameTime.Shortest;
          longest = drawStatus.FrameTime.Longest;
          loadAverage = drawStatus.LoadTime.Average;
          loadShortest = drawStatus.LoadTime.Shortest;
          loadLongest = drawStatus.LoadTime.Longest;
          loadSpriteAverage = drawStatus.LoadSpriteTime.Average;
          loadSpriteShortest = drawStatus.LoadSpriteTime.Shortest;
          loadSpriteLongest = drawStatus.LoadSpriteTime.Longest;
          renderAverage = drawStatus.RenderTime.Average;
          renderShortest = drawStatus.RenderTime.Shortest;
          renderLongest = drawStatus.RenderTime.Longest;
        }
      }

      /// <summary>
      /// 頂点の構成を取得。
      /// </summary>
      /// <param name="dst">頂点の構成を格納する参照。</param>
      /// <param name="shaderID">シェーダID</param>
      public void CreateVertexSet(out VertexSet dst, ShaderID shaderID)
      {
        // Returns the vertex layout registered for the shader in Initialize, such as PUCW for the
        // skin shaders and PU for Sprite.
        dst = shaders[shaderID].vSet;
      }

      /// <summary>
      /// 描画リクエストを積み始める。
      /// </summary>
      public void BeginNewRenderRequest()
      {
        // Chooses the slot the following Add calls will fill. The Render thread only ever marks
        // one slot Drawing at a time, so with two or more slots a free one always exists.
        lock (drawRequestSync)
        {
          // RenderRequestのバッファにあいているものがあるかだけ見る。
          // Drawしてないの中で探して、それを捨てる。
          Int32 emptyNo = -1;
          for (Int32 i = 0; i < renderRequest.Length; i++)
          {
            // Prefers a slot that is neither being drawn nor waiting to be drawn, so a finished
            // but untaken request survives when possible.
            if (!renderRequest[i].Drawing && !renderRequest[i].Valid)
            {
              emptyNo = i;
              break;
            }
          }

          // 無かったら
          if (emptyNo < 0)
          {
            // 空きを見つける、捨てるのは Drawing が False なら無条件。

            for (Int32 i = 0; i < renderRequest.Length; i++)
            {
              // Otherwise it takes any slot that is not being drawn. With two slots, where slot 0
              // is Valid and slot 1 is Drawing, slot 0 is reused and its pending frame is dropped
              // in favour of the new one.
              if (!renderRequest[i].Drawing)
              {
                emptyNo = i;
                break;
              }
            }
          }

          // 設定を保存。
          renderRequestAdding = emptyNo;

          // 初期化。
          renderRequest[renderRequestAdding].GroupCount = 0;
          // Resetting the counters empties the slot. Old group, mesh and matrix data stay in the
          // buffers but sit beyond the counts, so they are never read.
          renderRequest[renderRequestAdding].MeshCount = 0;
          renderRequest[renderRequestAdding].MotMatCount = 0;
          renderRequest[renderRequestAdding].Valid = false;
        }
      }

      /// <summary>
      /// 描画リクエストを積み終わる。
      /// </summary>
      public void EndNewRenderRequest()
      {
        lock (drawRequestSync)
        {
          // Clears every other slot's Valid flag, so at most one finished request waits at a time
          // and Render always gets the most recent one.
          for (Int32 i = 0; i < renderRequest.Length; i++)
          {
            renderRequest[i].Valid = false;
          }

          // Only from this point can Render pick up the slot; while it is being filled, its Valid
          // flag stays false.
          renderRequest[renderRequestAdding].Valid = true;
        }
      }

      /// <summary>
      /// 今積んでいる描画リクエストのハンドルを取得。
      /// </summary>
      /// <returns>今積んでいる描画リクエストのハンドル。</returns>
      public Int32 GetRenderRequestHandle()
      {
        Int32 ret;

        lock (drawRequestSync)
        {
          // The handle is simply the slot index last chosen by BeginNewRenderRequest. It can be
          // passed to IsRequestValid.
          ret = renderRequestAdding;
        }

        return ret;
      }

      public bool IsRequestValid(Int32 handle)
      {
        bool result;

        lock (drawRequestSync)
        {
          // True only while this slot is the single finished request that Render has not yet
          // taken. A later EndNewRenderRequest, a Render pickup or reuse by BeginNewRenderRequest
          // makes it false.
          result = renderRequest[handle].Valid;
        }

        return result;
      }

      /// <summary>
      /// 描画リクエストグループを加える。
      /// </summary>
      /// <param name="fBuffID">フレームバッファID</param>
      /// <param name="enableClear">フレームバッファをクリアするかどうか。</param>
      /// <param name="clearColor">クリアする色。</param>
      /// <param name="enableDeapthClear">深度もクリアするかどうか。</param>
      /// <param name="enableDeapthTest">深度テストを有効にするかどうか。</param>
      /// <param name="blend">ブレンディング方法。</param>
      /// <param name="newSID">シェーダID</param>
      public void AddRenderRequestGroup(
          string fBuffID,
          bool enableClear,
          Vector4 clearColor,
          bool enableDeapthClear,
          bool enableDeapthTest,
          BlendMode blend,
          ShaderID newSID)
      {
        lock (drawRequestSync)
        {
          // Returns silently if the slot's group array is full. Meshes added afterwards then go
          // into the previous group.
          int groupNum = renderRequest[renderRequestAdding].GroupCount;
          if (renderRequest[renderRequestAdding].Groups.Length <= groupNum)
          {
            // 確保できるバッファがない。

            return;
          }

          // The group's MeshIndex is set to the slot's current MeshCount. Each group's meshes
          // therefore sit next to each other in MeshRequests, starting where the previous group
          // ended.
          renderRequest[renderRequestAdding].Groups[groupNum].Initialize(
              fBuffID,
              enableClear,
              clearColor,
              enableDeapthClear,
              enableDeapthTest,
              blend,
              newSID,
              renderRequest[renderRequestAdding].MeshCount);

          renderRequest[renderRequestAdding].Groups[groupNum].MeshRequestCount = 0;

          renderRequest[renderRequestAdding].GroupCount++;

          // Keeps the slot out of Render's reach until EndNewRenderRequest marks it valid again.
          renderRequest[renderRequestAdding].Valid = false;
        }
      }

      /// <summary>
      /// 描画リクエストメッシュを加える。
      /// </summary>
      /// <param name="newMeshID"></param>
      /// <param name="newMat11"></param>
      /// <param name="newMat12"></param>
      /// <param name="newMat13"></param>
      /// <param name="newMat14"></param>
      /// <param name="newMat21"></param>
      /// <param name="newMat22"></param>
      /// <param name="newMat23"></param>
      /// <param name="newMat24"></param>
      /// <param name="newMat31"></param>
      /// <param name="newMat32"></param>
      /// <param name="newMat33"></param>
      /// <param name="newMat34"></param>
      /// <param name="newMat41"></param>
      /// <param name="newMat42"></param>
      /// <param name="newMat43"></param>
      /// <param name="newMat44"></param>
      /// <param name="newColorR"></param>
      /// <param name="newColorG"></param>
      /// <param name="newColorB"></param>
      /// <param name="newColorA"></param>
      public void AddMeshRenderRequest(
          string newMeshID,
          float newMat11,
          float newMat12,
          float newMat13,
          float newMat14,
          float newMat21,
          float newMat22,
          float newMat23,
          float newMat24,
          float newMat31,
          float newMat32,
          float newMat33,
          float newMat34,
          float newMat41,
          float newMat42,
          float newMat43,
          float newMat44,
          float newColorR,
          float newColorG,
          float newColorB,
          float newColorA)
      {
        // Writes into the most recently added group, so AddRenderRequestGroup must already have
        // been called for this slot; with GroupCount 0, groupNum would be -1.
        lock (drawRequestSync)
        {
          // グループ番号。
          int groupNum = renderRequest[renderRequestAdding].GroupCount - 1;

          // グループの参照。
          RenderRequestGroup group = renderRequest[renderRequestAdding].Groups[groupNum];

          // メッシュバッファの参照。
          int meshBuffNum = group.MeshIndex;
          int buffMeshReqCount = group.MeshRequestCount;
          // This is the absolute position in the slot's MeshRequests array. For example, a group
          // whose MeshIndex is 5 and which already has 2 meshes writes its next mesh at index 7.
          int meshNum = meshBuffNum + buffMeshReqCount;

          // Drops the mesh silently when index meshNum is beyond the array, that is, when meshNum
          // ≥ MeshRequests.Length.
          if ((renderRequest[renderRequestAdding].MeshRequests.Length - 1) < meshNum)
          {
            // 確保できるバッファがない。

            return;
          }

          MeshRenderRequest meshRenReq = renderRequest[renderRequestAdding].MeshRequests[meshBuffNum + buffMeshReqCount];

          meshRenReq.MeshID = newMeshID;
          meshRenReq.worldViewProjMat.M11 = newMat11;
          meshRenReq.worldViewProjMat.M12 = newMat12;
          meshRenReq.worldViewProjMat.M13 = newMat13;
          meshRenReq.worldViewProjMat.M14 = newMat14;
          meshRenReq.worldViewProjMat.M21 = newMat21;
          meshRenReq.worldViewProjMat.M22 = newMat22;
          meshRenReq.worldViewProjMat.M23 = newMat23;
          meshRenReq.worldViewProjMat.M24 = newMat24;
          meshRenReq.worldViewProjMat.M31 = newMat31;
          meshRenReq.worldViewProjMat.M32 = newMat32;
          meshRenReq.worldViewProjMat.M33 = newMat33;
          meshRenReq.worldViewProjMat.M34 = newMat34;
          meshRenReq.worldViewProjMat.M41 = newMat41;
          meshRenReq.worldViewProjMat.M42 = newMat42;
          meshRenReq.worldViewProjMat.M43 = newMat43;
          meshRenReq.worldViewProjMat.M44 = newMat44;
          meshRenReq.Color.X = newColorR;
          meshRenReq.Color.Y = newColorG;
          meshRenReq.Color.Z = newColorB;
          meshRenReq.Color.W = newColorA;
          // A plain mesh carries no motion matrices. procRender then gives a skinned shader 16
          // identity matrices for it.
          meshRenReq.MotMatCount = 0;




          // Both counters have to advance together. The group's count limits procRender's loop,
          // and the slot's count becomes the MeshIndex of the next group.
          group.MeshRequestCount++;
          renderRequest[renderRequestAdding].MeshCount++;
        }
      }

      /// <summary>
      /// 描画リクエストメッシュを加える。
      /// 行列：モーション行列
      /// </summary>
      /// <param name="newMeshID"></param>
      /// <param name="newMat11"></param>
      /// <param name="newMat12"></param>
      /// <param name="newMat13"></param>
      /// <param name="newMat14"></param>
      /// <param name="newMat21"></param>
      /// <param name="newMat22"></param>
      /// <param name="newMat23"></param>
      /// <param name="newMat24"></param>
      /// <param name="newMat31"></param>
      /// <param name="newMat32"></param>
      /// <param name="newMat33"></param>
      /// <param name="newMat34"></param>
      /// <param name="newMat41"></param>
      /// <param name="newMat42"></param>
      /// <param name="newMat43"></param>
      /// <param name="newMat44"></param>
      /// <param name="newColorR"></param>
      /// <param name="newColorG"></param>
      /// <param name="newColorB"></param>
      /// <param name="newColorA"></param>
      /// <param name="newMotMats"></param>
      public void AddMeshRenderRequestWithMot(
          string newMeshID,
          float newMat11,
          float newMat12,
          float newMat13,
          float newMat14,
          float newMat21,
          float newMat22,
          float newMat23,
          float newMat24,
          float newMat31,
          float newMat32,
          float newMat33,
          float newMat34,
          float newMat41,
          float newMat42,
          float newMat43,
          float newMat44,
          float newColorR,
          float newColorG,
          float newColorB,
          float newColorA,
          List<Matrix4> newMotMats)
      {
        // Same layout as AddMeshRenderRequest, but it also copies the motion matrices into the
        // slot's shared MotMats array, so a group must already exist here as well.
        lock (drawRequestSync)
        {
          // グループ番号。
          int groupNum = renderRequest[renderRequestAdding].GroupCount - 1;

          // グループの参照。
          RenderRequestGroup group = renderRequest[renderRequestAdding].Groups[groupNum];

          // メッシュバッファの参照。
          int meshBuffNum = group.MeshIndex;
          int buffMeshReqCount = group.MeshRequestCount;
          int meshNum = meshBuffNum + buffMeshReqCount;

          if ((renderRequest[renderRequestAdding].MeshRequests.Length - 1) < meshNum)
          {
            // 確保できるバッファがない。

            return;
          }

          MeshRenderRequest meshRenReq = renderRequest[renderRequestAdding].MeshRequests[meshBuffNum + buffMeshReqCount];

          meshRenReq.MeshID = newMeshID;
          meshRenReq.worldViewProjMat.M11 = newMat11;
          meshRenReq.worldViewProjMat.M12 = newMat12;
          meshRenReq.worldViewProjMat.M13 = newMat13;
          meshRenReq.worldViewProjMat.M14 = newMat14;
          meshRenReq.worldViewProjMat.M21 = newMat21;
          meshRenReq.worldViewProjMat.M22 = newMat22;
          meshRenReq.worldViewProjMat.M23 = newMat23;
          meshRenReq.worldViewProjMat.M24 = newMat24;
          meshRenReq.worldViewProjMat.M31 = newMat31;
          meshRenReq.worldViewProjMat.M32 = newMat32;
          meshRenReq.worldViewProjMat.M33 = newMat33;
          meshRenReq.worldViewProjMat.M34 = newMat34;
          meshRenReq.worldViewProjMat.M41 = newMat41;
          meshRenReq.worldViewProjMat.M42 = newMat42;
          meshRenReq.worldViewProjMat.M43 = newMat43;
          meshRenReq.worldViewProjMat.M44 = newMat44;
          meshRenReq.Color.X = newColorR;
          meshRenReq.Color.Y = newColorG;
          meshRenReq.Color.Z = newColorB;
          meshRenReq.Color.W = newColorA;
          meshRenReq.MotMatCount = 0;

          // Copies each matrix into the next free MotMats entry. If the array fills partway, the
          // method returns before the mesh is counted; the matrices already copied stay counted in
          // the slot.
          for (int i = 0; i < newMotMats.Count; i++)
          {
            int buffMotMat = renderRequest[renderRequestAdding].MotMatCount;

            if (i == 0)
            {
              // The first copied matrix marks where this mesh's run begins. With an empty list the
              // index is left unset, but MotMatCount is 0, so procRender never reads it.
              meshRenReq.MotMatIndex = buffMotMat;
            }

            // Returns when buffMotMat is already past the end, that is, when MotMats.Length <
            // buffMotMat + 1.
            if ((renderRequest[renderRequestAdding].MotMats.Length) < (buffMotMat + 1))
            {
              // 確保できるバッファがない。

              return;
            }

            renderRequest[renderRequestAdding].MotMats[buffMotMat].M11 = newMotMats[i].M11;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M12 = newMotMats[i].M12;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M13 = newMotMats[i].M13;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M14 = newMotMats[i].M14;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M21 = newMotMats[i].M21;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M22 = newMotMats[i].M22;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M23 = newMotMats[i].M23;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M24 = newMotMats[i].M24;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M31 = newMotMats[i].M31;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M32 = newMotMats[i].M32;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M33 = newMotMats[i].M33;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M34 = newMotMats[i].M34;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M41 = newMotMats[i].M41;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M42 = newMotMats[i].M42;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M43 = newMotMats[i].M43;
            renderRequest[renderRequestAdding].MotMats[buffMotMat].M44 = newMotMats[i].M44;

            renderRequest[renderRequestAdding].MotMatCount++;
            meshRenReq.MotMatCount++;
          }

          // The mesh is counted only after all its matrices are stored, so procRender never sees a
          // mesh whose matrix run is incomplete.
          group.MeshRequestCount++;
          renderRequest[renderRequestAdding].MeshCount++;
        }
      }

      /// <summary>
      /// 保持しておくように新しいリストを設定。
      /// </summary>
      /// <param name="src">保持しておくメッシュIDのリスト。</param>
      public void SetMeshedMustHave(List<string> src)
      {
        // リスト全体の占有権を得る。

        lock (meshSourceSync)
        {
          // 保持しておくように新しいリストを設定。

          meshMushHave = src;
        }
      }

      /// <summary>
      /// 各種 Source から必要なデータを読み込んで展開する。
      /// </summary>
      public void UpdateLoad()
      {
          // -----
          // メッシュの読み込み。
          // -----

          lock (mainSync)
          {
            // 連続で読み込んだりかなり読み込んでくれるかどうか。
            bool loadAllTiming = false;

            // The load mode is read once per call, so a SetLoadMode change takes effect on the
            // next UpdateLoad.
            lock (meshSourceSync)
            {
              loadAllTiming = loadAll;
            }

            bool loadAllFinished = false;
            // In all-at-once mode the loop repeats until a pass dequeues nothing, building every
            // queued source in one call. Otherwise the break at the end limits it to one pass, and
            // so one mesh per call.
            while (!loadAllFinished)
            {
              loadAllFinished = true;

              lock (drawStatusSync)
              {
                // LoadTime covers the dequeue and the mesh build of one pass.
                drawStatus.LoadTime.SetBeginTime(stopwatch.ElapsedMilliseconds);
              }

              // データを取得。
              MeshSource newSource = null;
              lock (meshSourceSync)
              {
                if (meshSources.Count > 0)
                {
                  // Meshes are built in the order their sources were queued.
                  newSource = meshSources.Dequeue();
                }
              }

              if (newSource != null)
              {
                loadAllFinished = false;

                // 展開。
                createMesh(newSource);
              }

              lock (drawStatusSync)
              {
                drawStatus.LoadTime.SetEndTime(stopwatch.ElapsedMilliseconds);
              }

              // 保持リストにも自動削除対象外にもないメッシュに削除の印を付ける。
              lock (meshListSync)
              {
                // Lock order is meshListSync, then meshSourceSync, so meshMushHave is read while
                // the mesh list is held.
                lock (meshSourceSync)
                {
                  foreach (string key in meshList.Keys)
                  {
                    // A mesh is marked for removal unless it is flagged DontAutoRemove or its ID
                    // is in the must-have list. Nothing shown here clears the mark again.
                    if (!(meshList[key].DontAutoRemove || meshMushHave.Contains(key)))
                    {
                      meshList[key].RemoveMe = true;
                    }
                  }
                }
              }

              lock (meshListSync)
              {
                foreach (string key in meshList.Keys)
                {

                  // At most one marked mesh is disposed per pass. The break leaves the foreach
                  // right after Remove, before the changed collection is enumerated again.
                  if (meshList[key].RemoveMe)
                  {
                    meshList[key].Dispose();
                    meshList.Remove(key);

                    break;
                  }
                }
              }

              lock (meshListSync)
              {
                // Calls UsingThis on the texture of every part of every loaded mesh. Parts whose
                // TexID is not in texList are skipped.
                foreach (MeshEntry item in meshList.Values)
                {
                  foreach (MeshPart part in item.MeshData.GetMeshParts())
                  {
                    if (texList.ContainsKey(part.TexID))
                    {
                      texList[part.TexID].UsingThis();
                    }
                  }
                }
              }

              foreach (TexEntry texEntry in texList.Values)
              {
                // Every texture entry is advanced by the fixed 0.02 value on each pass, whether or
                // not it was marked in use.
                texEntry.Update(0.02f);
              }

              // In one-at-a-time mode this leaves after the first pass, even when a mesh was built
              // on it.
              if (!loadAllTiming)
              {
                break;
              }
            }

            // Builds the shader programs that LoadShader asked for and that do not exist yet.
            // Programs that already exist are left alone.
            foreach (ShaderID id in shaders.Keys)
            {
              if (shaders[id].LoadRequested && shaders[id].SProgram == null)
              {
                // System events are pumped immediately before and after each ShaderProgram
                // construction.
                SystemEvents.CheckEvents();
                shaders[id].SProgram = new ShaderProgram(shaders[id].FilePath);
                SystemEvents.CheckEvents();
              }
            }
          }
      }
      
      /// <summary>
      /// ロードの方針を設定。
      /// </summary>
      public void SetLoadMode(bool newLoadAdll)
      {
        lock (meshSourceSync)
        {
          // true makes UpdateLoad drain the whole mesh queue on each call; false builds one mesh
          // per call.
          loadAll = newLoadAdll;
        }
      }

      /// <summary>
      /// 引数によってメッシュリストを変更する。スレッドセーフ。
      /// </summary>
      /// <param name="newSource"></param>
      private void createMesh(MeshSource newSource)
      {

        MeshEntry newMesh = null;

        // The entry is added, or an existing one is found, under the list lock. The mesh itself is
        // built after the lock is released, so GetMeshList may report an ID whose mesh is still
        // being built.
        lock (meshListSync)
        {
          if (!meshList.ContainsKey(newSource.MeshID))
          {
            MeshEntry tempMesh = new MeshEntry();

            meshList.Add(newSource.MeshID, tempMesh);
          }

          newMesh = meshList[newSource.MeshID];
        }

        long beginT = stopwatch.ElapsedMilliseconds;

        // The first source for an ID creates a Mesh, and later sources for the same ID are applied
        // with Set on the existing one, so the entry and its key stay the same.
        if (newMesh.MeshData == null)
        {
          newMesh.MeshData = new Mesh(ref newSource);
        }
        else
        {
          newMesh.MeshData.Set(ref newSource);
        }

        // Records how long the build or update took, in stopwatch milliseconds.
        newMesh.LoadTimeMs = stopwatch.ElapsedMilliseconds - beginT;

        // Every new source overwrites the entry's DontAutoRemove flag, so the latest source
        // decides whether UpdateLoad may remove the mesh.
        newMesh.DontAutoRemove = newSource.DontAutoRemove;

        // Creates a texture entry for each part texture ID not seen before and loads it from the
        // file the ID names. IDs that are already registered, including the shadow textures, are
        // reused.
        foreach (MeshPart item in newMesh.MeshData.GetMeshParts())
        {
          if (!texList.ContainsKey(item.TexID))
          {
            TexEntry newTex = new TexEntry();

            newTex.SetFromFile(item.TexID);

            texList.Add(item.TexID, newTex);
          }
        }
      }

      /// <summary>
      /// メッシュリストを破棄する。
      /// </summary>
      public void ClearMesh()
      {
        // Takes mainSync first so the meshes cannot be disposed in the middle of an UpdateLoad or
        // a Render.
        lock (mainSync)
        lock (meshListSync)
        {
          meshList.Dispose();
          meshList.Clear();
        }
      }

      /// <summary>
      /// 描画しているメッシュのIDを抽出。
      /// </summary>
      /// <param name="dst">描画しているメッシュのIDを格納する参照。</param>
      public void GetMeshList(out List<string> dst)
      {
        dst = new List<string>();

        // Returns a new list with a copy of the keys, so the caller can iterate it without holding
        // meshListSync.
        lock (meshListSync)
        {
          foreach (string item in meshList.Keys)
          {
            dst.Add(item);
          }
        }
      }

      /// <summary>
      /// 読み込み元を加える。スレッドセーフ。
      /// </summary>
      /// <param name="src">読み込み元。</param>
      public void AddMeshSource(MeshSource src)
      {
        lock (meshSourceSync)
        {
          // A source whose MeshID is already waiting in the queue is ignored, so the first one
          // queued wins.
          foreach (MeshSource item in meshSources)
          {
            if (item.MeshID == src.MeshID)
            {
              return;
            }
          }

          meshSources.Enqueue(src);
        }
      }

      /// <summary>
      /// 読み込み元を加える。スレッドセーフの且つ、
      /// 優先して描画メッシュのバッファに格納する。
      /// </summary>
      /// <param name="src">読み込み元。</param>
      public void AddSpriteMeshSource(MeshSource src)
      {
        lock (spriteMeshSourceSync)
        {
          // A source with the same MeshID is removed and the new one is appended at the end, so
          // the latest data wins and is built last.
          for (int i = 0; i < spriteMeshSources.Count; i++)
          {
            if (spriteMeshSources[i].MeshID == src.MeshID)
            {
              spriteMeshSources.RemoveAt(i);

              break;
            }
          }

          spriteMeshSources.Add(src);
        }
      }
      
      static Renderer()
      {
      }

      /// <summary>
      /// Creates the single instance on first call. Initialize must still be called on it before
      /// any drawing or loading.
      /// </summary>
      public static Renderer Instance()
      {
        if (instance == null)
        {
          instance = new Renderer();
        }
        return instance;
      }

      public void LoadShader(ShaderID iD)
      {
        lock (mainSync)
        {
          // Only sets a flag; the program is built by the next UpdateLoad, or on first use in
          // procRender.
          shaders[iD].LoadRequested = true;
        }
      }

      public bool IsLoadedShader(ShaderID iD)
      {
        lock (mainSync)
        {
          // Reports whether the program exists, however it was created.
          if ((shaders[iD].SProgram == null))
          {
            return false;
          }

          return true;
        }
      }

      /// <summary>
      /// 描画を行う。
      /// </summary>
      public void Render()
      {
        // Holds mainSync for the whole frame, so UpdateLoad and ClearMesh wait until the frame has
        // been drawn and swapped.
        lock (mainSync)
        {
          int requestNo = -1;

          // バッファし続ける。
          for (int i = 0; i < 100; i++)
          {
            // ロック。
            lock (drawRequestSync)
            {
              // 最初に見つけた Valid が true なものを探し出して描画する。
              for (Int32 j = 0; j < renderRequest.Length; j++)
              {
                // Taking a slot clears Valid and sets Drawing, so BeginNewRenderRequest will not
                // pick it while it is being drawn.
                if (renderRequest[j].Valid)
                {
                  renderRequest[j].Valid = false;
                  renderRequest[j].Drawing = true;

                  requestNo = j;

                  break;
                }
              }
            }

            if (requestNo >= 0)
            {
              break;
            }

            // Polls up to 100 times with 1 ms sleeps, so it waits about 100 ms at most. If no
            // request arrives, nothing is drawn and the buffers are not swapped.
            System.Threading.Thread.Sleep(1);
          }

          // 見つかったら描画する。
          if (requestNo >= 0)
          {
            // Queued sprite meshes are built before drawing, so sprites added since the last frame
            // can appear in this one.
            loadAllSprite();

            // 時間測定開始。

            lock (drawStatusSync)
            {
              drawStatus.RenderTime.SetBeginTime(stopwatch.ElapsedMilliseconds);
            }

            // Drawing runs outside drawRequestSync, so producers can keep filling other slots
            // while this one is drawn.
            procRender(renderRequest[requestNo]);

            lock (drawStatusSync)
            {
              drawStatus.RenderTime.SetEndTime(stopwatch.ElapsedMilliseconds);
            }

            // 描画リクエストを Drawing = false にしたいだけだよ。
            lock (drawRequestSync)
            {
              // The slot is released before the swap, so it can be reused as soon as its commands
              // are issued.
              renderRequest[requestNo].Drawing = false;
            }

            graContext.SwapBuffers();

            // 時間測定終了。
            lock (drawStatusSync)
            {
              long newTime = stopwatch.ElapsedMilliseconds;

              // End and begin use the same timestamp, so FrameTime measures the time from one
              // buffer swap to the next.
              drawStatus.FrameTime.SetEndTime(newTime);
              drawStatus.FrameTime.SetBeginTime(newTime);
            }
          }
        }
      }

      /// <summary>
      /// メッシュリストに存在するスプライトのメッシュを全部読み込む
      /// </summary>
      private void loadAllSprite()
      {
        // 時間測定開始。
        lock (drawStatusSync)
        {
          drawStatus.LoadSpriteTime.SetBeginTime(stopwatch.ElapsedMilliseconds);
        }
        
        // Because the loop bound is i <= endNo, up to 21 sprite sources are built per frame. The
        // rest wait for later frames.
        int endNo = 20;          // 1フレームに読み込む数を制限する。

        for (int i = 0; i <= endNo; i++)
        {
          MeshSource newSource = null;
          lock (spriteMeshSourceSync)
          {
            if (spriteMeshSources.Count > 0)
            {
              // Takes sources from the front, so sprites are built in the order they were added.
              newSource = spriteMeshSources[0];
              spriteMeshSources.RemoveAt(0);
            }
          }

          if (newSource == null)
          {
            break;
          }

          createMesh(newSource);
        }
        
        // 時間測定終了。
        lock (drawStatusSync)
        {
          drawStatus.LoadSpriteTime.SetEndTime(stopwatch.ElapsedMilliseconds);
        }
      }

      private void procRender(RenderRequest requestToDraw)
      {
        // The depth function is set to LEqual with depth writes on at the start of every request.
        // Face culling is enabled with mode None, so no faces are discarded.
        graContext.SetDepthFunc(DepthFuncMode.LEqual, true);
        graContext.Enable(EnableMode.CullFace);

        graContext.SetCullFace(CullFaceMode.None, CullFaceDirection.Ccw);

        for (int g = 0; g < requestToDraw.GroupCount; g++)
        {
          // group : 描画リクエストグループ。
          RenderRequestGroup group = requestToDraw.Groups[g];

          // A named group draws into that entry's frame buffer and sizes the viewport to it; the
          // shadow buffers give 512×512. When the ID is empty, null is bound and the
          // DefFrameBuffID entry's size is used for the viewport.
          if (group.FBuffID != "")
          {
            graContext.SetFrameBuffer(frameBuffList[group.FBuffID].GetBuffRef().Buffer);
            graContext.SetViewport(0, 0, frameBuffList[group.FBuffID].GetBuffRef().Width, frameBuffList[group.FBuffID].GetBuffRef().Height);
          }
          else //フレームバッファなし
          {
            graContext.SetFrameBuffer(null);
            graContext.SetViewport(0, 0, frameBuffList[DefFrameBuffID].GetBuffRef().Width, frameBuffList[DefFrameBuffID].GetBuffRef().Height);
          }

          // Builds the program on first use if neither LoadShader nor UpdateLoad has built it yet.
          if (shaders[group.SID].SProgram == null)
          {
            shaders[group.SID].SProgram = new ShaderProgram(shaders[group.SID].FilePath);
          }

          graContext.SetShaderProgram(shaders[group.SID].SProgram);

          // Blend state is chosen per group. A BlendMode not listed here leaves whatever blend
          // state the previous group set.
          if (group.Blend == BlendMode.None)
          {
            graContext.Disable(EnableMode.Blend);
          }

          if (group.Blend == BlendMode.Alpha)
          {
            graContext.Enable(EnableMode.Blend);
            graContext.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
          }
          if (group.Blend == BlendMode.Add)
          {
            graContext.Enable(EnableMode.Blend);
            graContext.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.One);
          }
          if (group.Blend == BlendMode.Sub)
          {
            graContext.Enable(EnableMode.Blend);
            // ReverseSubtract with One and One gives dst − src, darkening the target by the drawn
            // colour.
            graContext.SetBlendFunc(BlendFuncMode.ReverseSubtract, BlendFuncFactor.One, BlendFuncFactor.One);
          }
          if (group.Blend == BlendMode.And)
          {
            graContext.Enable(EnableMode.Blend);
            // DstColor with Zero gives src × dst, a multiply of the drawn colour onto the target.
            graContext.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.DstColor, BlendFuncFactor.Zero);
          }

          if (group.EnableDeapthTest)
          {
            graContext.Enable(EnableMode.DepthTest);
          }
          else
          {
            graContext.Disable(EnableMode.DepthTest);
          }

          // The clear colour is only updated when a colour clear is asked for. Depth clears use
          // 1.0, the far value for the LEqual test.
          if (group.EnableClear)
          {
            graContext.SetClearColor(group.ClearColor);
          }

          if (group.EnableDeapthClear)
          {
            graContext.SetDepthFunc(DepthFuncMode.LEqual, true);
            graContext.SetClearDepth(1.0f);
          }

          // One Clear call with the matching mask: both flags clear everything, and a single flag
          // clears only colour or only depth. With neither flag the target is kept.
          if (group.EnableClear && group.EnableDeapthClear)
          {
            graContext.Clear();
          }
          if (group.EnableClear && !group.EnableDeapthClear)
          {
            graContext.Clear(ClearMask.Color);
          }
          if (!group.EnableClear && group.EnableDeapthClear)
          {
            graContext.Clear(ClearMask.Depth);
          }

          for (int m = 0; m < group.MeshRequestCount; m++)
          {
            // req : 描画リクエストメッシュ。(メッシュ描画の描画リクエストのデータ型)
            MeshRenderRequest req = requestToDraw.MeshRequests[group.MeshIndex + m];

            // mesh : 描画リクエストメッシュで描画するメッシュ。(メッシュそのもののデータ型)
            Mesh mesh = null;

            lock (meshListSync)
            {
              // Meshes whose ID is not loaded, or that are not valid yet, are skipped silently, so
              // requests may name meshes that are still loading.
              if (meshList.ContainsKey(req.MeshID))
              {
                mesh = meshList[req.MeshID].MeshData;
              }
            }

            if (mesh != null)
            {
              if (mesh != null && mesh.IsValid())
              {
                graContext.SetVertexBuffer(0, mesh.GetVBuffRef());

                // Uniform indices are handed out in order: world-view-projection, then 16 motion
                // matrices, then colour, each only if the shader's flag is set. For example,
                // SkinColor gets the matrix at 0, bones at 1–16 and colour at 17; SpriteFill gets
                // colour at 0.
                int shaderParam = 0;

                if (shaders[group.SID].HasMat)
                {
                  shaders[group.SID].SProgram.SetUniformValue(shaderParam, ref req.worldViewProjMat);

                  shaderParam++;
                }

                if (shaders[group.SID].HasAnimMat)
                {
                  // Exactly 16 motion matrices are always written. Any a mesh has beyond 16 are
                  // not passed to the shader.
                  int aniMatNum = 16;

                  for (int u = 0; u < aniMatNum; u++)
                  {
                    // Unused bone slots get the identity matrix. For example, a mesh with
                    // MotMatCount 3 sends MotMats[MotMatIndex..MotMatIndex+2] for u = 0..2 and
                    // identity for u = 3..15.
                    if (u > (req.MotMatCount - 1))
                    {
                      // モーション行列がもう存在しない

                      Matrix4 temp = new Matrix4(
                              1, 0, 0, 0,
                              0, 1, 0, 0,
                              0, 0, 1, 0,
                              0, 0, 0, 1);

                      shaders[group.SID].SProgram.SetUniformValue(shaderParam, ref temp);
                      shaderParam++;
                    }
                    else
                    {
                      Matrix4 temp = requestToDraw.MotMats[req.MotMatIndex + u];

                      shaders[group.SID].SProgram.SetUniformValue(shaderParam, ref temp);
                      shaderParam++;
                    }
                  }
                }

                // The colour uniform is the request's RGBA, with X=R, Y=G, Z=B and W=A.
                if (shaders[group.SID].HasColor)
                {
                  shaders[group.SID].SProgram.SetUniformValue(shaderParam, ref req.Color);
                  ++shaderParam;
                }

                List<MeshPart> meshParts = mesh.GetMeshParts();
                for (int i = 0; i < meshParts.Count; i++)
                {
                  // Each part is drawn as triangles from its IStart for ICount vertices, with the
                  // texture createMesh registered for its TexID bound to unit 0.
                  graContext.SetTexture(0, (Texture)texList[meshParts[i].TexID].GetTexRef());
                  graContext.DrawArrays(DrawMode.Triangles, meshParts[i].IStart, meshParts[i].ICount);
                }
              }
            }
          }
        }
      }

      // メインのグラフィックスコンテキスト。
      private GraphicsContext graContext;

      /// <summary>
      /// ロード一括モード
      /// </summary>
      private bool loadAll;
	  
	    /// <summary>
	    /// Created lazily by Instance() and never replaced afterwards.
	    /// </summary>
	    private static Renderer instance;
	}
	}
}
