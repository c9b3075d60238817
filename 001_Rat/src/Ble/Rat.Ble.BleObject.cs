/*
 * Reads a token stream into vertices, faces, materials, an optional armature and optional
 * animation actions. It then turns that data into the engine's model, mesh, motion and armature
 * objects. Parse must run first, because it stores the option whose SourcePath later decides
 * texture folders. The private parse helpers each advance the shared FileReader, so each one
 * starts on the token where the previous helper stopped. CreateModel builds an indexed mesh that
 * merges duplicate vertices within each material. CreateMeshSource writes every triangle corner
 * out separately, so its output has no indices.
 */
namespace Rat.Ble
{
    using System;
    using System.Collections.Generic;
    using Rat.Fil;
    using Rat.Gra;
    using Rat.Mdl;
    using Rat.Mot;
    using Sce.PlayStation.Core;

    /// <summary>
    /// Holds one parsed object. Face vertex indices point into the vertex list, and face material
    /// indices point into the material list, so both lists must keep their parse order.
    /// </summary>
    public class BleObject
    {
        /// <summary>
        /// Stays null until Parse runs. CreateModel and CreateMeshSource both read its SourcePath,
        /// so calling either one first would fail.
        /// </summary>
        private BleParseOption parseOption;

        private string name = "";
        private List<BleVertex> vetices = new List<BleVertex>();
        private List<BleFace> faces = new List<BleFace>();
        private List<BleMaterial> materials = new List<BleMaterial>();
        private BleArmature armature = new BleArmature();
        private BleAnimation animation = new BleAnimation();
        /// <summary>
        /// These start at the opposite extremes and only parseBbox changes them. An input with no
        /// bbox section therefore leaves min above max on every axis.
        /// </summary>
        private Vector3 maxPos = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        private Vector3 minPos = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        private bool drawable;
        private bool textureAlpha;
        private bool virtexAlpha;

        /// <summary>
        /// hasVColor and hasWeight turn true as soon as any face or vertex carries colour or bone
        /// data. maxBoneIndex keeps the largest bone index seen and never drops below 0.
        /// </summary>
        private bool hasVColor = false;
        private bool hasWeight = false;
        private int maxBoneIndex = 0;
        private Dictionary<ModelVertex, List<int>> indexList = new Dictionary<ModelVertex, List<int>>();

        /// <summary>
        /// Builds an indexed Model3D in three passes. The first converts every face corner into a
        /// ModelVertex and collects the distinct ones per material. The second gives those distinct
        /// vertices global indices. The third emits index lists, splitting quads into two
        /// triangles.
        /// </summary>
        public void CreateModel(out Model3D dst)
        {
            // One lookup table per material index. A vertex used by two materials is stored once
            // for each material, so each part's indices point only at its own block.
            Dictionary<int, Dictionary<ModelVertex, ushort>> vIndexTable = new Dictionary<int, Dictionary<ModelVertex, ushort>>();
            for (int i = 0; i < materials.Count; ++i)
            {
                vIndexTable.Add(i, new Dictionary<ModelVertex, ushort>());
            }

            // Keeps every corner in face order, duplicates included. This lets the index pass walk
            // the same sequence with a running offset.
            List<ModelVertex> vertexList = new List<ModelVertex>();
            foreach (BleFace tmpFace in faces)
            {
                for (int j = 0; j < tmpFace.VertexCount; ++j)
                {
                    ModelVertex newVertex = default(ModelVertex);
                    BleVertex tmpVertex = vetices[tmpFace.VIndex[j]];
                    newVertex.PosX = tmpVertex.Pos.X;
                    newVertex.PosY = tmpVertex.Pos.Y;
                    newVertex.PosZ = tmpVertex.Pos.Z;
                    newVertex.U = 0.0f;
                    newVertex.V = 0.0f;
                    // A face with fewer UVs than corners leaves the extra corners at (0, 0).
                    if (j <= tmpFace.UV.Count - 1)
                    {
                        newVertex.U = tmpFace.UV[j].X;
                        newVertex.V = tmpFace.UV[j].Y;
                    }

                    newVertex.ColorR = 1.0f;
                    newVertex.ColorG = 1.0f;
                    newVertex.ColorB = 1.0f;
                    newVertex.ColorA = 1.0f;

                    // parseFace fills white colours for faces without a VC section, so Color has
                    // VertexCount entries whenever hasVColor is true.
                    if (hasVColor == true)
                    {
                        newVertex.ColorR = tmpFace.Color[j].X;
                        newVertex.ColorG = tmpFace.Color[j].Y;
                        newVertex.ColorB = tmpFace.Color[j].Z;
                        newVertex.ColorA = tmpFace.Color[j].W;
                    }

                    // Bone -1 marks an unused slot. The weight sum and the scatter into
                    // newModel.Weight later skip negative bones.
                    newVertex.Bone0 = -1;
                    newVertex.Bone1 = -1;
                    newVertex.Bone2 = -1;
                    newVertex.Bone3 = -1;
                    newVertex.Weights0 = 0.0f;
                    newVertex.Weights1 = 0.0f;
                    newVertex.Weights2 = 0.0f;
                    newVertex.Weights3 = 0.0f;
                    // Only the first four weights of a vertex are kept. Any further weights are
                    // dropped here and take no part in the later normalisation.
                    if (hasWeight == true)
                    {
                        if (tmpVertex.Weights.Count > 0)
                        {
                            newVertex.Bone0 = tmpVertex.Weights[0].Item1;
                        }

                        if (tmpVertex.Weights.Count > 0)
                        {
                            newVertex.Weights0 = tmpVertex.Weights[0].Item2;
                        }

                        if (tmpVertex.Weights.Count > 1)
                        {
                            newVertex.Bone1 = tmpVertex.Weights[1].Item1;
                        }

                        if (tmpVertex.Weights.Count > 1)
                        {
                            newVertex.Weights1 = tmpVertex.Weights[1].Item2;
                        }

                        if (tmpVertex.Weights.Count > 2)
                        {
                            newVertex.Bone2 = tmpVertex.Weights[2].Item1;
                        }

                        if (tmpVertex.Weights.Count > 2)
                        {
                            newVertex.Weights2 = tmpVertex.Weights[2].Item2;
                        }

                        if (tmpVertex.Weights.Count > 3)
                        {
                            newVertex.Bone3 = tmpVertex.Weights[3].Item1;
                        }

                        if (tmpVertex.Weights.Count > 3)
                        {
                            newVertex.Weights3 = tmpVertex.Weights[3].Item2;
                        }
                    }
     
                    // The key is the whole vertex, so two corners merge only if position, UV,
                    // colour and weights all compare equal. The 0 is a placeholder that the next
                    // pass overwrites.
                    if (vIndexTable[tmpFace.MaterialIndex].ContainsKey(newVertex) == false)
                    {
                        vIndexTable[tmpFace.MaterialIndex].Add(newVertex, 0);
                    }
                    
                    vertexList.Add(newVertex);
                }
            }

            // Indices are handed out material by material. For example, if material 0 has 3
            // distinct vertices and material 1 has 2, they get indices 0–2 and 3–4. Because the
            // counter is a ushort, the distinct total must stay within 65536.
            ushort count = 0;
            List<ModelVertex> vertices = new List<ModelVertex>();
            for (int i = 0; i < materials.Count; ++i)
            {
                List<ModelVertex> tmpVertices = new List<ModelVertex>(vIndexTable[i].Keys);

                foreach (ModelVertex item in tmpVertices)
                {
                    vertices.Add(item);
                    vIndexTable[i][item] = count;
                    count++;
                }
            }

            Dictionary<int, List<ushort>> temp2 = new Dictionary<int, List<ushort>>();
            for (int i = 0; i < materials.Count; ++i)
            {
                temp2.Add(i, new List<ushort>());
            }

            // itrSP steps through vertexList in the same face order used to fill it. Corner j of a
            // face is therefore always at itrSP + j.
            int itrSP = 0;
            foreach (BleFace tmpFace in faces)
            {
                ModelVertex v0 = vertexList[itrSP];
                ushort index0 = vIndexTable[tmpFace.MaterialIndex][v0];
                temp2[tmpFace.MaterialIndex].Add(index0);

                ModelVertex v1 = vertexList[itrSP + 1];
                ushort index1 = vIndexTable[tmpFace.MaterialIndex][v1];
                temp2[tmpFace.MaterialIndex].Add(index1);

                ModelVertex v2 = vertexList[itrSP + 2];
                ushort index2 = vIndexTable[tmpFace.MaterialIndex][v2];
                temp2[tmpFace.MaterialIndex].Add(index2);
 
                // A quad (0,1,2,3) becomes the triangles (0,1,2) and (0,2,3). Faces with other
                // corner counts give only the first triangle.
                if (tmpFace.VertexCount == 4)
                {
                    ModelVertex v02 = vertexList[itrSP];
                    ushort index02 = vIndexTable[tmpFace.MaterialIndex][v02];
                    temp2[tmpFace.MaterialIndex].Add(index02);

                    ModelVertex v22 = vertexList[itrSP + 2];
                    ushort index22 = vIndexTable[tmpFace.MaterialIndex][v22];
                    temp2[tmpFace.MaterialIndex].Add(index22);

                    ModelVertex v3 = vertexList[itrSP + 3];
                    ushort index3 = vIndexTable[tmpFace.MaterialIndex][v3];
                    temp2[tmpFace.MaterialIndex].Add(index3);
                }

                // Advancing by the face's own corner count keeps itrSP aligned with the next
                // face's first corner.
                itrSP += tmpFace.VertexCount;
            }

            // The index capacity passed here is itrSP, the total corner count. The bone slot count
            // is the highest bone index seen plus one.
            Model3D newModel = new Model3D(name, vertices.Count, itrSP, materials.Count, hasVColor, maxBoneIndex + 1);
            newModel.TextureHasAlpha = textureAlpha;
            newModel.VColorHasAlpha = virtexAlpha;

            for (int i = 0; i < vertices.Count; ++i)
            {
                newModel.PosX[i] = vertices[i].PosX;
                newModel.PosY[i] = vertices[i].PosY;
                newModel.PosZ[i] = vertices[i].PosZ;
                newModel.UvU[i] = vertices[i].U;
                newModel.UvV[i] = vertices[i].V;
                // Flips V as 1 - v, so a stored 0.25 becomes 0.75.
                newModel.UvV[i] *= (-1.0f);
                newModel.UvV[i] += 1.0f;

                if (hasVColor)
                {
                    newModel.ColorR[i] = vertices[i].ColorR;
                    newModel.ColorG[i] = vertices[i].ColorG;
                    newModel.ColorB[i] = vertices[i].ColorB;
                    newModel.ColorA[i] = vertices[i].ColorA;
                }

                // Weights of the bones in use are rescaled to sum to 1. For example, bones 2 and 5
                // with weights 0.2 and 0.6 give sum 0.8, and store 0.25 and 0.75.
                if (hasWeight)
                {
                    float sum = 0.0f;
                    if (vertices[i].Bone0 >= 0) { sum += vertices[i].Weights0; }
                    if (vertices[i].Bone1 >= 0) { sum += vertices[i].Weights1; }
                    if (vertices[i].Bone2 >= 0) { sum += vertices[i].Weights2; }
                    if (vertices[i].Bone3 >= 0) { sum += vertices[i].Weights3; }

                    // Clears this vertex's whole column first, so bones it does not use end up
                    // with weight 0.
                    for (int boneI = 0; boneI < (maxBoneIndex + 1); ++boneI)
                    {
                        newModel.Weight[boneI, i] = 0.0f;
                    }

                    if (vertices[i].Bone0 >= 0) { newModel.Weight[vertices[i].Bone0, i] = vertices[i].Weights0 / sum; }
                    if (vertices[i].Bone1 >= 0) { newModel.Weight[vertices[i].Bone1, i] = vertices[i].Weights1 / sum; }
                    if (vertices[i].Bone2 >= 0) { newModel.Weight[vertices[i].Bone2, i] = vertices[i].Weights2 / sum; }
                    if (vertices[i].Bone3 >= 0) { newModel.Weight[vertices[i].Bone3, i] = vertices[i].Weights3 / sum; }
                }

                newModel.VCount++;
            }

            // A part is created only for materials that own at least one index. PCount can
            // therefore end up below the material count, and a part's index need not equal its
            // material's index.
            for (int i = 0; i < materials.Count; ++i)
            {
                if (temp2[i].Count > 0)
                {
                    int newBeginI = newModel.ICount;

                    // Each part records where its run starts in the shared index buffer and how
                    // long it is. Parts are laid out back to back in material order.
                    newModel.Parts[newModel.PCount].BeginIndex = newBeginI;
                    for (int j = 0; j < temp2[i].Count; ++j)
                    {
                        newModel.Indices[newModel.ICount] = temp2[i][j];
                        newModel.ICount++;
                    }
                    newModel.Parts[newModel.PCount].IndexCount = temp2[i].Count;
                    newModel.Parts[newModel.PCount].Material.Name = materials[i].Name;
                    newModel.Parts[newModel.PCount].Material.ColorR = materials[i].Color.X;
                    newModel.Parts[newModel.PCount].Material.ColorG = materials[i].Color.Y;
                    newModel.Parts[newModel.PCount].Material.ColorB = materials[i].Color.Z;
                    newModel.Parts[newModel.PCount].Material.ColorA = materials[i].Color.W;


                    // Removes a leading "//" so the remainder can be joined onto the texture
                    // folder.
                    string texPath = materials[i].TexPath;
                    if (texPath.Length > 2)
                    {
                        if (texPath[0] == '/' && texPath[1] == '/')
                        {
                            texPath = texPath.Substring(2);
                        }
                    }

                    // The texture folder is the first segment of SourcePath plus "/Tex/". For
                    // example, "Data/Models/a.txt" with texture "b.png" gives "Data/Tex/b.png".
                    string[] separater = parseOption.SourcePath.Split('/');
                    string texFullPath = System.IO.Path.Combine(separater[0] + "/Tex/", texPath);
                    newModel.Parts[newModel.PCount].Material.TexPath = texFullPath;

                    newModel.PCount++;
                }
            }

            // Runs only after every vertex position has been written into the model.
            newModel.UpdatePosMinMax();
            
            dst = newModel;
        }

        // Functions.
        public void Parse( FileReader fReader, BleParseOption newOption )
        {
            // The option must be stored before parsing, because the helpers read ConvertAxis and
            // Offset from it.
            this.parseOption = newOption;
            this.parse(fReader);
        }

    	public string GetName()
        {
             return this.name;
        }
        
        public int GetFaceCount()
        {
             return this.faces.Count;
        }

        public bool IsDrawable()
        {
             return this.drawable;
        }

        public bool HasTextureAlpha()
        {
             return this.textureAlpha;
        }

        public bool HasVertexAlpha()
        {
             return this.virtexAlpha;
        }

        /// <summary>
        /// Appends the X and Y of each triangle corner for faces whose material has the given name.
        /// Each triangle adds 6 floats. If several materials share the name, each one's faces are
        /// added in turn.
        /// </summary>
        public void CreateTriandles( ref List<float> dst, string materialName )
        {
            for (int i = 0; i < this.materials.Count; ++i)
            {
                if (this.materials[i].Name != materialName)
                {
                    continue;
                }

                for (int j = 0; j < this.faces.Count; ++j)
                {
                    if (this.faces[j].MaterialIndex != i)
                    {
                        continue;
                    }

                    // The first pass emits corners (0,1,2). The second pass runs only for
                    // four-corner faces and emits (0,2,3), splitting a quad along its 0–2
                    // diagonal.
                    for (int ii = 0; ii < 2; ++ii)
                    {
                        if (ii == 1 && this.faces[j].VIndex.Count != 4)
                        {
                            break;
                        }

                        for (int jj = 0; jj < 3; ++jj)
                        {
                            int temp = 0;
                            if (ii == 0)
                            {
                                if (jj == 0) { temp = 0; }
                                if (jj == 1) { temp = 1; }
                                if (jj == 2) { temp = 2; }
                            }
                            if (ii == 1)
                            {
                                if (jj == 0) { temp = 0; }
                                if (jj == 1) { temp = 2; }
                                if (jj == 2) { temp = 3; }
                            }

                            int vertexIndex = this.faces[j].VIndex[temp];
                            dst.Add(this.vetices[vertexIndex].Pos.X);
                            dst.Add(this.vetices[vertexIndex].Pos.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills dst with unindexed per-corner arrays, so every triangle corner is written anew
        /// even when shared. It then adds one MeshPart per material that produced triangles, with
        /// the parts laid out in material order.
        /// </summary>
        public void CreateMeshSource(ref MeshSource dst, string newMeshID, VertexSet vSet)
        {
            dst.SetCreated(true);

            dst.MeshID = newMeshID;
            dst.VSet = vSet;
            dst.VCount = 0;
            dst.VCountColor = 0;
            dst.Parts.Clear();

            int beginIndex = 0;
            bool hasVertexColor = false;
            bool hasVertexWeight = false;
            // Every vertex set other than PU carries colour, and only PUCW also carries bone
            // weights.
            if (vSet != VertexSet.PU)
            {
                hasVertexColor = true;
            }

            if (vSet == VertexSet.PUCW)
            {
                hasVertexWeight = true;
            }

            // A scratch row of 16 bone weights, cleared for each corner. A vertex's bone indices
            // must lie in 0–15 to fit in it.
            float[] boneW = new float[16];
            for (int i = 0; i < this.materials.Count; ++i)
            {
                int partVCount = 0;
                for (int j = 0; j < this.faces.Count; ++j)
                {
                    if (this.faces[j].MaterialIndex != i)
                    {
                        continue;
                    }

                    for (int ii = 0; ii < 2; ++ii)
                    {
                        if (ii == 1 && this.faces[j].VIndex.Count != 4)
                        {
                            break;
                        }

                        for (int jj = 0; jj < 3; ++jj)
                        {
                            int temp = 0;
                            if (ii == 0)
                            {
                                if (jj == 0) { temp = 0; }
                                if (jj == 1) { temp = 1; }
                                if (jj == 2) { temp = 2; }
                            }
                            if (ii == 1)
                            {
                                if (jj == 0) { temp = 0; }
                                if (jj == 1) { temp = 2; }
                                if (jj == 2) { temp = 3; }
                            }

                            int vertexIndex = this.faces[j].VIndex[temp];
                            // dst.VCount counts corners written so far. Position uses a stride of
                            // 3 floats, UV a stride of 2, and colour a stride of 4.
                            dst.Pos[dst.VCount*3] = this.vetices[vertexIndex].Pos.X;
                            dst.Pos[dst.VCount*3 + 1] = this.vetices[vertexIndex].Pos.Y;
                            dst.Pos[dst.VCount*3 + 2] = this.vetices[vertexIndex].Pos.Z;

                            float faceU = 0.0f;
                            float faceV = 0.0f;
                            // The UV index is the original corner number temp, not jj, so the
                            // second triangle of a quad reads the UVs of corners 0, 2 and 3.
                            if (temp <= this.faces[j].UV.Count - 1)
                            {
                                faceU = this.faces[j].UV[temp].X;
                                faceV = 1.0f - 1.0f*this.faces[j].UV[temp].Y;
                            }

                            dst.UV[dst.VCount*2] = faceU;
                            dst.UV[dst.VCount*2 + 1] = faceV;
                            if(hasVertexColor == true)
                            {
                                dst.Color[dst.VCountColor*4] = this.faces[j].Color[temp].X;
                                dst.Color[dst.VCountColor*4 + 1] = this.faces[j].Color[temp].Y;
                                dst.Color[dst.VCountColor*4 + 2] = this.faces[j].Color[temp].Z;
                                dst.Color[dst.VCountColor*4 + 3] = this.faces[j].Color[temp].W;
                            }
                            if (hasVertexWeight == true)
                            {
                                for (int ww = 0; ww < 16; ++ww)
                                {
                                    boneW[ww] = 0.0f;
                                }

                                float divFactor = 0.0f;
                                // A vertex with no weights is bound fully to bone 0. Otherwise the
                                // listed weights are divided by their total.
                                if (this.vetices[vertexIndex].Weights.Count == 0)
                                {
                                    boneW[0] = 1.0f;
                                    divFactor = 1.0f;
                                }
                                else
                                {
                                    for (int ww = 0; ww < this.vetices[vertexIndex].Weights.Count; ++ww)
                                    {
                                        int it = this.vetices[vertexIndex].Weights[ww].Item1;
                                        float fl = this.vetices[vertexIndex].Weights[ww].Item2;
                                        boneW[it] = fl;
                                        divFactor += fl;
                                    }
                                }

                                // The 16 slots are packed into four arrays of four per vertex.
                                // Bone b goes to Weight[b / 4] at offset b % 4. For example, bone
                                // 5 lands in Weight[1][VCount*4 + 1].
                                for (int ww = 0; ww < 4; ++ww)
                                {
                                    dst.Weight[ww][dst.VCount*4] = boneW[ww*4]/divFactor;
                                    dst.Weight[ww][dst.VCount*4 + 1] = boneW[ww*4 + 1]/divFactor;
                                    dst.Weight[ww][dst.VCount*4 + 2] = boneW[ww*4 + 2]/divFactor;
                                    dst.Weight[ww][dst.VCount*4 + 3] = boneW[ww*4 + 3]/divFactor;
                                }
                            }

                            partVCount++;

                            dst.VCount++;
                            dst.VCountColor++;
                        }
                    }
                }

                // beginIndex counts vertices rather than indices, because this mesh has no index
                // buffer. A material with no faces adds no part and does not move beginIndex.
                if (partVCount > 0)
                {
                    string texPath = this.materials[i].TexPath;
                    if (texPath.Length > 2)
                    {
                        if (texPath[0] == '/' && texPath[1] == '/')
                        {
                            texPath = texPath.Substring(2);
                        }
                    }

                    string[] separater = parseOption.SourcePath.Split('/');
                    string texFullPath = System.IO.Path.Combine(separater[0] + "/Tex/", texPath);

                    MeshPart part = new MeshPart(beginIndex, partVCount, texFullPath);
                    dst.Parts.Add(part);

                    beginIndex += partVCount;
                }
            }

            // Valid is set only after every array and part has been filled.
            dst.Valid = true;
        }

        /// <summary>
        /// Returns names in material order, which is the order face material indices refer to.
        /// </summary>
        public List<string> GetMaterialNames()
        {
            List<string> ret = new List<string>();
            foreach (BleMaterial mat in this.materials)
            {
                ret.Add(mat.Name);
            }

            return ret;
        }

        /// <summary>
        /// Replaces dst with a fresh list of the action names in the dictionary's enumeration
        /// order.
        /// </summary>
        public void GetActionNames(out List<string> dst)
        {
            dst = new List<string>();
            foreach (string key in this.animation.Actions.Keys)
            {
                dst.Add(string.Copy(key));
            }
        }

        public int GetActionCount()
        {
            return this.animation.Actions.Count;
        }

        /// <summary>
        /// Converts the named action into a Motion with one KeyFrame per stored frame. Each
        /// KeyFrame holds one posture per bone action. A name not in the dictionary makes the
        /// indexer throw.
        /// </summary>
        public void CreateMotion(out Motion dst, string bleActionName, string newMotionName)
		{
			dst = new Motion();

            dst.Name = newMotionName;

            BleAction tmpAction = this.animation.Actions[bleActionName];
            for (int i = 0; i < tmpAction.KeyFrameCount; ++i)
            {
                KeyFrame newKeyFrame = new KeyFrame();

                for (int j = 0; j < tmpAction.BoneNum; ++j)
                {
                    // Postures are taken by position in BoneActions, not matched by TargetBone.
                    // Their order must therefore match the order of the armature's bones.
                    BleKeyFrame blekeyFrame = tmpAction.BoneActions[j].KeyFrames[i];

                    // Every bone sets the same Time, so the last bone's time wins. Raw times are
                    // divided by 60, so a stored 120 becomes 2.0.
                    newKeyFrame.Time = blekeyFrame.Time/60.0f;

                    BonePosture newPosture = new BonePosture();
                    newPosture.Quat = blekeyFrame.Quat;
                    newPosture.Location = blekeyFrame.Location;
                    newPosture.Scale = blekeyFrame.Scale;

                    newKeyFrame.Postures.Add(newPosture);
                }

                dst.KeyFrames.Add(newKeyFrame);
            }

            // A single-frame action gets a copy of its first frame one time unit later. This gives
            // the motion a non-zero span between two keys.
            if (dst.KeyFrames.Count == 1)
            {
                KeyFrame tmpKey = new KeyFrame();
                for (int j = 0; j < tmpAction.BoneNum; ++j)
                {
                    BleKeyFrame blekeyFrame = tmpAction.BoneActions[j].KeyFrames[0];

                    tmpKey.Time = blekeyFrame.Time/60.0f + 1.0f;

                    BonePosture newPosture = new BonePosture();
                    newPosture.Quat = blekeyFrame.Quat;
                    newPosture.Location = blekeyFrame.Location;
                    newPosture.Scale = blekeyFrame.Scale;

                    tmpKey.Postures.Add(newPosture);
                }

                dst.KeyFrames.Add(tmpKey);
            }

            // Each key stores its gap to both neighbours. The first key's SubTimeFromPrev and the
            // last key's SubTimeToNext are left untouched.
            for (int i = 0; i < dst.KeyFrames.Count; ++i)
            {
                if (i > 0)
                {
                    dst.KeyFrames[i].SubTimeFromPrev = dst.KeyFrames[i].Time - dst.KeyFrames[i - 1].Time;
                }
                if (i < dst.KeyFrames.Count - 1)
                {
                    dst.KeyFrames[i].SubTimeToNext = dst.KeyFrames[i + 1].Time - dst.KeyFrames[i].Time;
                }
            }

            dst.Repeat = tmpAction.Loop;
            // TotalTime is the last key's absolute time, not its distance from the first key. An
            // action with zero keyframes makes this index -1, and the access throws.
            dst.TotalTime = dst.KeyFrames[dst.KeyFrames.Count - 1].Time;
		}
        
        /// <summary>
        /// Copies the parsed bones into a new Armature and resolves each ParentName to a parent
        /// index.
        /// </summary>
        public void CreateArmature(out Armature dst, string newArmatureName)
        {
            dst = new Armature();
            dst.Name = newArmatureName;

            // All bones are created before the link pass, so a parent found later in the list can
            // already receive ChildIndices.
            for (int i = 0; i < this.armature.Bones.Count; ++i)
            {
                dst.Bones.Add(new Bone());
            }

            for (int i = 0; i < this.armature.Bones.Count; ++i)
            {
                dst.Bones[i].Head = new Vector3(this.armature.Bones[i].Head.X, 
                                                this.armature.Bones[i].Head.Y, 
                                                this.armature.Bones[i].Head.Z);

                dst.Bones[i].Tail = new Vector3(this.armature.Bones[i].Tail.X, 
                                                this.armature.Bones[i].Tail.Y, 
                                                this.armature.Bones[i].Tail.Z);

                // A bone whose parent name matches nothing keeps -1 as a root. If several bones
                // share the parent's name, the last match becomes ParentIndex, but the child is
                // added to every match.
                dst.Bones[i].ParentIndex = -1;
                string parentName = this.armature.Bones[i].ParentName;
                for (int j = 0; j < this.armature.Bones.Count; ++j)
                {
                    if (this.armature.Bones[j].Name == parentName)
                    {
                        dst.Bones[i].ParentIndex = j;
                        dst.Bones[j].ChildIndices.Add(i);
                    }
                }

                // Builds a new Matrix4 from the 16 elements of the parsed matrix.
                dst.Bones[i].Mat = new Matrix4(this.armature.Bones[i].Mat.M11,this.armature.Bones[i].Mat.M12,this.armature.Bones[i].Mat.M13,this.armature.Bones[i].Mat.M14,
                                               this.armature.Bones[i].Mat.M21,this.armature.Bones[i].Mat.M22,this.armature.Bones[i].Mat.M23,this.armature.Bones[i].Mat.M24,
                                               this.armature.Bones[i].Mat.M31,this.armature.Bones[i].Mat.M32,this.armature.Bones[i].Mat.M33,this.armature.Bones[i].Mat.M34,
                                               this.armature.Bones[i].Mat.M41,this.armature.Bones[i].Mat.M42,this.armature.Bones[i].Mat.M43,this.armature.Bones[i].Mat.M44);
            }
        }

    	/// <summary>
    	/// Returns the initial extreme values unless a bbox section was parsed.
    	/// </summary>
    	public Vector3 GetMinPos()
        {
            return this.minPos;
        }

    	public Vector3 GetMaxPos()
        {
            return this.maxPos;
        }

        // Private functions.
        private void parse( FileReader fReader )
        {
            // The stream starts with two tokens before the object name and three more before the
            // optional sections. Each check below looks at the current token, so the optional
            // sections can only appear in this order.
            fReader.ReadNext();
            fReader.ReadNext();

            this.name = fReader.Get();

            fReader.ReadNext();
            fReader.ReadNext();
            fReader.ReadNext();

            if (fReader.Get() == "bbox")
            {
                this.parseBbox(fReader);
            }

            // Only the exact lowercase token "enable" turns the flag on, and any other word turns
            // it off. The trailing ReadNext consumes that value.
            if (fReader.Get() == "texture_alpha")
            {
                fReader.ReadNext();
                if (fReader.Get() == "enable")
                {
                    this.textureAlpha = true;
                }
                else
                {
                    this.textureAlpha = false;
                }
                fReader.ReadNext();
            }

            if (fReader.Get() == "vertex_alpha")
            {
                fReader.ReadNext();
                if (fReader.Get() == "enable")
                {
                    this.virtexAlpha = true;
                }
                else
                {
                    this.virtexAlpha = false;
                }
                fReader.ReadNext();
            }

            // Vertices, faces and materials are read unconditionally and in this order. Armature
            // and animation follow only if their bracketed headers are the current token.
            this.parseVertex(fReader);
            this.parseFace(fReader);
            this.parseMaterial(fReader);

            if (fReader.Get() == "[Armature]")
            {
                this.parseArmature(fReader);
            }

            if (fReader.Get() == "[Animation]")
            {
                this.parseAnimation(fReader);
            }
        }

        /// <summary>
        /// Reads two three-number rows for the box corners. Each row is preceded by one skipped
        /// token, and the option's Offset is added to every coordinate.
        /// </summary>
        private void parseBbox( FileReader fReader )
        {
            fReader.ReadNext();

            // With ConvertAxis, file (x, y, z) maps to (x, z, -y). Negation reverses the order, so
            // the file's minimum y becomes the maximum Z. For example, y from -2 to 3 gives Z from
            // -3 to 2 before the offset.
            if (this.parseOption.ConvertAxis == true)
            {
                this.minPos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                this.maxPos.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                this.minPos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
            }
            else
            {
                this.minPos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                this.minPos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                this.minPos.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
            }

            fReader.ReadNext();

            if (this.parseOption.ConvertAxis == true)
            {
                this.maxPos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                this.minPos.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                this.maxPos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
            }
            else
            {
                this.maxPos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                this.maxPos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                this.maxPos.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
            }
        }

        /// <summary>
        /// Reads a count followed by that many vertices. Each vertex is three coordinates,
        /// optionally followed by a "B" block of bone/weight pairs.
        /// </summary>
        private void parseVertex( FileReader fReader )
        {
            fReader.ReadNext();
            fReader.ReadNext();

            int number = int.Parse(fReader.Get());

            fReader.ReadNext();

            for (int ii = 0; ii < number; ++ii)
            {
                BleVertex tmpVertex = new BleVertex();

                // Uses the same axis mapping as parseBbox: the second file value becomes negated
                // Z, and the third becomes Y.
                if (this.parseOption.ConvertAxis == true)
                {
                    tmpVertex.Pos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpVertex.Pos.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                    tmpVertex.Pos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                }
                else
                {
                    tmpVertex.Pos.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpVertex.Pos.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                    tmpVertex.Pos.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;    
                }

                tmpVertex.Pos = tmpVertex.Pos + this.parseOption.Offset;

                // The "B" block is a weight count followed by that many pairs of bone index and
                // weight. Seeing it on any vertex sets hasWeight for the whole object.
                if (fReader.Get() == "B")
                {
                    this.hasWeight = true;

                    fReader.ReadNext();
                    int weightNum = int.Parse(fReader.Get());

                    fReader.ReadNext();
                    for (int jj = 0; jj < weightNum; ++jj)
                    {
                        int tmpBoneIndex = int.Parse(fReader.GetAndNext());
                        float tmpBoneWeight = float.Parse(fReader.GetAndNext());
                        Tuple<int, float> tmpTuple = new Tuple<int, float>(tmpBoneIndex, tmpBoneWeight);
                        tmpVertex.Weights.Add(tmpTuple);

                        // Tracks the largest bone index used. CreateModel sizes its weight table
                        // from it plus one.
                        if (tmpBoneIndex > this.maxBoneIndex)
                        {
                            this.maxBoneIndex = tmpBoneIndex;
                        }
                    }
                }

                this.vetices.Add(tmpVertex);
            }
        }

        /// <summary>
        /// Reads a face count and then each face in turn. A face is a material index, a corner
        /// count, and that many vertex indices, optionally followed by "UV" and "VC" blocks.
        /// </summary>
        private void parseFace( FileReader fReader )
        {
            // A parse error is printed and ends face reading. Faces read before the error stay in
            // the list, and the reader is left on the token that failed.
            try
            {
                fReader.ReadNext();
                fReader.ReadNext();

                int faceNum = int.Parse(fReader.Get());

                fReader.ReadNext();

                for (int ii = 0; ii < faceNum; ++ii)
                {
                    BleFace tmpFace = new BleFace();

                    fReader.ReadNext();
                    tmpFace.MaterialIndex = int.Parse(fReader.Get());

                    fReader.ReadNext();
                    fReader.ReadNext();

                    tmpFace.VertexCount = int.Parse(fReader.Get());

                    fReader.ReadNext();

                    // Vertex indices are stored as read and are not checked against the vertex
                    // count.
                    for (int jj = 0; jj < tmpFace.VertexCount; ++jj)
                    {
                        int tmpVIndex = int.Parse(fReader.Get());
                        fReader.ReadNext();

                        tmpFace.VIndex.Add(tmpVIndex);
                    }
                    // Both UV components are read per corner, so the block must hold exactly
                    // VertexCount pairs.
                    if (fReader.Get() == "UV")
                    {
                        fReader.ReadNext();
                        for (int jj = 0; jj < tmpFace.VertexCount; ++jj)
                        {
                            float tmpU = float.Parse(fReader.GetAndNext());
                            float tmpV = float.Parse(fReader.GetAndNext());

                            tmpFace.UV.Add(new Vector2(tmpU, tmpV));
                        }
                    }

                    bool uvAdded = false;
                    if (fReader.Get() == "VC")
                    {
                        this.hasVColor = true;

                        fReader.ReadNext();
                        for (int jj = 0; jj < tmpFace.VertexCount; ++jj)
                        {
                            float tmpR = float.Parse(fReader.GetAndNext());
                            float tmpG = float.Parse(fReader.GetAndNext());
                            float tmpB = float.Parse(fReader.GetAndNext());
                            float tmpA = float.Parse(fReader.GetAndNext());

                            tmpFace.Color.Add(new Vector4(tmpR, tmpG, tmpB, tmpA));
                        }
                        uvAdded = true;
                    }

                    // Faces without colour get one white entry per corner. This keeps Color the
                    // same length as VIndex for every face.
                    if (uvAdded == false)
                    {
                        for (int jj = 0; jj < tmpFace.VertexCount; ++jj)
                        {
                            tmpFace.Color.Add(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                        }
                    }

                    this.faces.Add(tmpFace);
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Reads a count and then each material. A material is a name, an RGBA colour, and an
        /// optional texture token.
        /// </summary>
        private void parseMaterial( FileReader fReader )
        {
            try
            {
                fReader.ReadNext();
                fReader.ReadNext();

                int materialNum = int.Parse(fReader.Get());
                
                fReader.ReadNext();

                // Ends up true if any material has a texture. This holds even if a later material
                // in the list has none.
                this.drawable = false;
                
                for (int ii = 0; ii < materialNum; ++ii)
                {
                    BleMaterial tmpMaterial = new BleMaterial();

                    tmpMaterial.Name = fReader.Get();

                    fReader.ReadNext();
                    fReader.ReadNext();

                    tmpMaterial.Color.X = float.Parse(fReader.GetAndNext());
                    tmpMaterial.Color.Y = float.Parse(fReader.GetAndNext());
                    tmpMaterial.Color.Z = float.Parse(fReader.GetAndNext());
                    tmpMaterial.Color.W = float.Parse(fReader.GetAndNext());

                    fReader.ReadNext();
                    // A token counts as a texture path only if it contains a '.'. If not, it is
                    // left unconsumed and read as the next material's name.
                    bool isTex = false;
                    if (fReader.Get() != null)
                    {
                        string tempStr = fReader.Get();
                        if (tempStr.Contains(".") == true)
                        {
                            isTex = true;
                        }
                    }

                    if (isTex == true)
                    {
                        tmpMaterial.TexPath = fReader.Get();

                        fReader.ReadNext();
                        this.drawable = true;
                    }

                    this.materials.Add(tmpMaterial);
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }


        }

        /// <summary>
        /// Reads the armature name and bone count, then for each bone a 3×3 matrix, head, tail and
        /// optional parent. The result replaces the armature field as a whole.
        /// </summary>
        private void parseArmature( FileReader fReader )
        {
            fReader.ReadNext();

            BleArmature tmpArmature = new BleArmature();

            fReader.ReadNext();
            tmpArmature.Name = fReader.Get();

            fReader.ReadNext();
            fReader.ReadNext();

            int boneNum = int.Parse(fReader.Get());

            fReader.ReadNext();

            for (int ii = 0; ii < boneNum; ++ii)
            {
                BleBone tmpBone = new BleBone();

                tmpBone.Name = fReader.Get();

                fReader.ReadNext();
                fReader.ReadNext();

                float m11 = float.Parse(fReader.GetAndNext());
                float m12 = float.Parse(fReader.GetAndNext());
                float m13 = float.Parse(fReader.GetAndNext());
                float m21 = float.Parse(fReader.GetAndNext());
                float m22 = float.Parse(fReader.GetAndNext());
                float m23 = float.Parse(fReader.GetAndNext());
                float m31 = float.Parse(fReader.GetAndNext());
                float m32 = float.Parse(fReader.GetAndNext());
                float m33 = float.Parse(fReader.GetAndNext());

                // The nine values are read row by row but placed column by column, so the stored
                // matrix is the transpose of the file's rows, with no translation.
                tmpBone.Mat = new Matrix4(m11, m21, m31, 0.0f,
                                          m12, m22, m32, 0.0f,
                                          m13, m23, m33, 0.0f,
                                          0.0f, 0.0f, 0.0f, 1.0f);

                if (this.parseOption.ConvertAxis == true)
                {
                    // Wraps the matrix between a rotation about X and its inverse, re-expressing
                    // it in the converted axes used for positions.
                    tmpBone.Mat = Matrix4.RotationX(-1.57079637050629f) * tmpBone.Mat * Matrix4.RotationX(1.57079637050629f);
                }
                
                fReader.ReadNext();
                if (this.parseOption.ConvertAxis == true)
                {
                    tmpBone.Head.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpBone.Head.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                    tmpBone.Head.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                }
                else
                {
                    tmpBone.Head.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpBone.Head.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                    tmpBone.Head.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                }

                tmpBone.Head = tmpBone.Head + this.parseOption.Offset;

                fReader.ReadNext();
                if (this.parseOption.ConvertAxis == true)
                {
                    tmpBone.Tail.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpBone.Tail.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                    tmpBone.Tail.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                }
                else
                {
                    tmpBone.Tail.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                    tmpBone.Tail.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                    tmpBone.Tail.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                }

                tmpBone.Tail = tmpBone.Tail + this.parseOption.Offset;

                // An empty ParentName is the default. CreateArmature matches it against bone
                // names, so unless a bone is named "", the bone stays a root.
                tmpBone.ParentName = "";
                if (fReader.Get() == "parent")
                {
                    fReader.ReadNext();
                    tmpBone.ParentName = fReader.Get();
                    fReader.ReadNext();
                }

                tmpArmature.Bones.Add(tmpBone);
            }

            this.armature = tmpArmature;
        }

        /// <summary>
        /// Reads an action count and hands the shared reader to parseAction once per action.
        /// </summary>
        private void parseAnimation( FileReader fReader )
        {
            fReader.ReadNext();
            fReader.ReadNext();

            int actionNum = int.Parse(fReader.Get());

            fReader.ReadNext();
            for (int ii = 0; ii < actionNum; ++ii)
            {
                this.parseAction(fReader);
            }
        }

        /// <summary>
        /// Reads one action: its name, keyframe count and bone count, an optional loop flag, then
        /// one keyframe block per bone. Each bone block has exactly KeyFrameCount frames.
        /// </summary>
        private void parseAction( FileReader fReader )
        {
            fReader.ReadNext();

            BleAction tmpAction = new BleAction();

            fReader.ReadNext();
            tmpAction.Name = fReader.Get();

            fReader.ReadNext();
            fReader.ReadNext();

            tmpAction.KeyFrameCount = int.Parse(fReader.Get());

            fReader.ReadNext();
            fReader.ReadNext();

            tmpAction.BoneNum = int.Parse(fReader.Get());

            fReader.ReadNext();
            if (fReader.Get() == "loop")
            {
                fReader.ReadNext();
                // The comparison is case-sensitive and expects "Enable" with a capital E. Any
                // other value, including "enable", clears Loop.
                if (fReader.Get() == "Enable")
                {
                    tmpAction.Loop = true;
                }
                else
                {
                    tmpAction.Loop = false;
                }
                fReader.ReadNext();
            }

            for (int ii = 0; ii < tmpAction.BoneNum; ++ii)
            {
                fReader.ReadNext();

                BleBoneAction tmpBoneAction = new BleBoneAction();

                fReader.ReadNext();
                tmpBoneAction.TargetBone = fReader.Get();

                fReader.ReadNext();

                for (int jj = 0; jj < tmpAction.KeyFrameCount; ++jj)
                {
                    BleKeyFrame tmpKeyFrame = new BleKeyFrame();

                    fReader.ReadNext();
                    tmpKeyFrame.Time = float.Parse(fReader.Get());

                    fReader.ReadNext();
                    fReader.ReadNext();

                    // Quaternions are stored W first. With ConvertAxis, the file's third component
                    // becomes negated Z and the fourth becomes Y, matching the position mapping.
                    if (this.parseOption.ConvertAxis == true)
                    {
                        tmpKeyFrame.Quat.W = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.X = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.Z = (-1.0f)*float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.Y = float.Parse(fReader.GetAndNext());
                        // Normalising makes each rotation unit length even if the file's values
                        // are slightly off.
                        tmpKeyFrame.Quat = tmpKeyFrame.Quat.Normalize();
                    }
                    else
                    {
                        tmpKeyFrame.Quat.W = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.X = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.Y = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat.Z = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Quat = tmpKeyFrame.Quat.Normalize();
                    }

                    fReader.ReadNext();
                    if (this.parseOption.ConvertAxis == true)
                    {
                        tmpKeyFrame.Location.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                        tmpKeyFrame.Location.Z = (-1.0f)*float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                        tmpKeyFrame.Location.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                    }
                    else
                    {
                        tmpKeyFrame.Location.X = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.X;
                        tmpKeyFrame.Location.Y = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Y;
                        tmpKeyFrame.Location.Z = float.Parse(fReader.GetAndNext()) + this.parseOption.Offset.Z;
                    }
                    tmpKeyFrame.Location = tmpKeyFrame.Location + this.parseOption.Offset;

                    fReader.ReadNext();
                    if (this.parseOption.ConvertAxis == true)
                    {
                        // Scale swaps Y and Z without negating, because a scale factor does not
                        // flip sign when the axes are swapped.
                        tmpKeyFrame.Scale.X = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Scale.Z = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Scale.Y = float.Parse(fReader.GetAndNext());
                    }
                    else
                    {
                        tmpKeyFrame.Scale.X = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Scale.Y = float.Parse(fReader.GetAndNext());
                        tmpKeyFrame.Scale.Z = float.Parse(fReader.GetAndNext());
                    }

                    tmpBoneAction.KeyFrames.Add(tmpKeyFrame);
                }

                tmpAction.BoneActions.Add(tmpBoneAction);
            }

            // Actions are keyed by name, so a second action with the same name makes Add throw.
            this.animation.Actions.Add(tmpAction.Name, tmpAction);
        }
    }
}
