/*
 * Builds a small street layout in the Unity scene from a fixed 4x4 grid of mask values. The
 * constructor loads four tile prefabs from Resources under Prefabs/ plus AssetsPrefix.
 * GenerateDemoPatches then walks the grid, maps each nonzero mask through TileConfigs to a prefab
 * key and a Y rotation, and instantiates that prefab at a spot set by OffsetX, OffsetY and
 * TILE_SIZE. Cells whose mask is zero or missing from TileConfigs stay empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CatchThePhantom.Core.Maps
{
    public class MapGenerator
    {
        public class TileConfig
        {
            public TileConfig(string tileIdent, float rotation)
            {
                TileIdent = tileIdent;
                Rotation = rotation;
            }

            public string TileIdent { get; set; }

            public float Rotation { get; set; }
        }

        /// <summary>
        /// Distance in world units between the centers of neighbouring grid cells.
        /// </summary>
        public const float TILE_SIZE = 23f;

        /// <summary>
        /// Filled by LoadResources under the same keys that TileConfigs uses as TileIdent.
        /// </summary>
        private Dictionary<string, UnityEngine.GameObject> tilesPrefabs = new Dictionary<string, GameObject>();

        private Dictionary<int, TileConfig> TileConfigs = new Dictionary<int, TileConfig>()
        {
            {68, new TileConfig("line-00", 0)},
            {17, new TileConfig("line-00", 90)},
            {34, new TileConfig("line-45", 0)},
            {136, new TileConfig("line-45", 90)},
            {10, new TileConfig("turn-90", 0)},
            {65, new TileConfig("turn-90", 90)},
            {80, new TileConfig("turn-90", 180)},
            {20, new TileConfig("turn-90", 270)},
            {30, new TileConfig("turn-corner", 0)},
            {9, new TileConfig("turn-corner", 90)},
            {66, new TileConfig("turn-corner", 180)},
            {144, new TileConfig("turn-corner", 270)},
        };

        /// <summary>
        /// First index is the grid row, second the column; zero marks an empty cell.
        /// </summary>
        private ushort[,] binaryMap = new ushort[4, 4]
        {
            {20, 17, 9, 000},
            {68, 000, 0, 136},
            {68, 000, 20, 10},
            {68, 000, 80, 65},
        };

        /// <summary>
        /// Prefabs load here, so setting AssetsPrefix later does not reload them.
        /// </summary>
        public MapGenerator(string assetsPrefix = "DefaultMap")
        {
            AssetsPrefix = assetsPrefix;

            LoadResources();
        }

        public string AssetsPrefix { get; set; }

        public float OffsetX { get; set; }
        public float OffsetY { get; set; }

        private void LoadResources()
        {
            tilesPrefabs["line-00"] = Resources.Load<GameObject>("Prefabs/" + AssetsPrefix + "/StraightStreet");
            tilesPrefabs["line-45"] = Resources.Load<GameObject>("Prefabs/" + AssetsPrefix + "/StraightStreet_45");
            tilesPrefabs["turn-90"] = Resources.Load<GameObject>("Prefabs/" + AssetsPrefix + "/turn_90");
            tilesPrefabs["turn-corner"] = Resources.Load<GameObject>("Prefabs/" + AssetsPrefix + "/turn_corner");
        }

        public void GenerateDemoPatches()
        {
            for (int x = 0; x < binaryMap.GetLength(0); x++)
            {
                for (int y = 0; y < binaryMap.GetLength(1); y++)
                {
                    // Columns step along +X and rows along -Z; grid cell [2,3] with zero offsets
                    // lands at (69, 0, -46).
                    float worldX = OffsetX + y * TILE_SIZE;
                    float worldY = OffsetY - x * TILE_SIZE;

                    UInt16 maskVal = binaryMap[x, y];
                    if (maskVal == 0)
                    {
                        continue;
                    }
                    else
                    {
                        TileConfig tc = null;
                        // An unknown mask leaves tc null, so that cell is skipped.
                        TileConfigs.TryGetValue(maskVal, out tc);

                        if (tc != null)
                        {
                            GameObject tmpGameObject =
                                GameObject.Instantiate<GameObject>(tilesPrefabs[tc.TileIdent]);
                            tmpGameObject.transform.position = new Vector3(worldX, 0, worldY);
                            tmpGameObject.transform.Rotate(0, tc.Rotation, 0);
                        }
                    }
                }
            }
        }
    }
}
