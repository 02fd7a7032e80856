/*
 * Stand-in for the map generator (MoenenGames.FleckMapGenerator.FleckMap): Generate makes a random
 * altitude grid, and SpawnToScene puts a copy of a prefab on each cell above the threshold, one unit
 * a cell, centred on the origin, under a new root object.
 */
using System;
using UnityEngine;

namespace MoenenGames.FleckMapGenerator
{
    public class FleckMap
    {
        /// <summary>
        /// Roughness from 0 (smooth) to 1 (each cell its own height).
        /// </summary>
        public float Bump = 0.5f;
        public int maxAltitude = 4;
        public int threshold = 1;
        public int iteration = 1;
        public int edge;
        private int[,] m_Altitude = new int[0, 0];

        /// <summary>
        /// Draws each cell's height from 0 to maxAltitude, smooths the grid iteration times, keeping
        /// Bump of each cell's own height, and flattens edge cells of border.
        /// </summary>
        public void Generate(int width, int height, Action<float> onProgress)
        {
            float[,] raw = new float[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    raw[x, y] = UnityEngine.Random.Range(0f, maxAltitude);
                }
            }
            float[,] map = raw;
            for (int i = 0; i < iteration; i++)
            {
                float[,] next = new float[width, height];
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        float sum = 0;
                        int count = 0;
                        for (int nx = Math.Max(0, x - 1); nx <= Math.Min(width - 1, x + 1); nx++)
                        {
                            for (int ny = Math.Max(0, y - 1); ny <= Math.Min(height - 1, y + 1); ny++)
                            {
                                sum += map[nx, ny];
                                count++;
                            }
                        }
                        next[x, y] = Mathf.Lerp(sum / count, raw[x, y], Bump);
                    }
                }
                map = next;
            }
            m_Altitude = new int[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    bool border = x < edge || y < edge || x >= width - edge || y >= height - edge;
                    m_Altitude[x, y] = border ? 0 : (int)map[x, y];
                }
            }
            if (onProgress != null)
            {
                onProgress(1);
            }
        }

        public GameObject SpawnToScene(Transform parent, GameObject prefab, Action<float> onProgress)
        {
            GameObject root = new GameObject("FleckMap");
            root.transform.SetParent(parent, false);
            int width = m_Altitude.GetLength(0), height = m_Altitude.GetLength(1);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (m_Altitude[x, y] > threshold)
                    {
                        GameObject cell = UnityEngine.Object.Instantiate(prefab, root.transform);
                        cell.transform.localPosition = new Vector3(x - (width - 1) / 2f, y - (height - 1) / 2f, 0);
                    }
                }
            }
            if (onProgress != null)
            {
                onProgress(1);
            }
            return root;
        }
    }
}
