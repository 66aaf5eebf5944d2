// Stand-in for the A* Pathfinding Project (Seeker, Path, AstarPath); own grid search, not the library's code.
// Grid on the XZ plane, cells of 0.5. A cell is blocked when it overlaps the XZ bounds (widened by the radius
// of the walker's CharacterController, found in the seeker's parents) of an enabled,
// non-trigger collider on an active object that stands in the walker's height band (its top above
// feet + 0.3 and its bottom below feet + 2; feet = the seeker's own collider bottom, else start.y), so
// floors do not block. Ignored: the seeker's own object, objects tagged "Player", objects holding a
// CharacterController. Results are delivered in Engine.LateTick of the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// StartPath keeps one pending request per seeker: a newer call drops the older request, and
    /// that request's callback is never called. The request is answered on the second LateTick
    /// after the call, when the grid search runs there on the main thread and then invokes the
    /// callback. A seeker destroyed in the meantime gets no answer. While an AstarPath is active,
    /// every search reuses the collider list cached by the first search or by Scan. That cache is
    /// refreshed only by Scan and is dropped by AstarPath's Awake, by its destruction or by a
    /// reset.
    /// </summary>
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public string errorLog = "";
        public List<Vector3> vectorPath = new List<Vector3>();
        public Vector3 startPoint, endPoint;
    }

    public class Seeker : MonoBehaviour
    {
        const float Cell = 0.5f, Margin = 2f, Step = 0.3f, Height = 2f;

        class Request { public Seeker seeker; public Path path; public OnPathDelegate callback; public bool ready; }

        static readonly List<Request> pending = new List<Request>();
        internal static List<(GameObject go, Bounds b)> scanned;

        static Seeker()
        {
            Engine.LateTick += Deliver;
            Engine.ResetHooks += () => { pending.Clear(); scanned = null; };
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            pending.RemoveAll(r => r.seeker == this);
            var p = new Path { startPoint = start, endPoint = end };
            pending.Add(new Request { seeker = this, path = p, callback = callback });
            return p;
        }

        static void Deliver()
        {
            foreach (var r in pending.ToArray())
            {
                if (!r.ready) { r.ready = true; continue; }
                pending.Remove(r);
                if (r.seeker == null) continue;
                r.seeker.Search(r.path);
                r.callback?.Invoke(r.path);
            }
        }

        internal static List<(GameObject go, Bounds b)> ReadColliders()
        {
            var list = new List<(GameObject go, Bounds b)>();
            foreach (var c in Collider.All)
            {
                if (c == null || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy) continue;
                if (c.tag == "Player" || c.GetComponent<CharacterController>() != null) continue;
                list.Add((c.gameObject, c.bounds));
            }
            return list;
        }

        void Search(Path p)
        {
            Vector3 start = p.startPoint, end = p.endPoint;
            var own = GetComponent<Collider>();
            float feet = own != null ? own.bounds.min.y : start.y;
            // Like the graph's collision diameter, obstacles are widened by the walker's radius so paths keep it clear of them.
            var walker = GetComponentInParent<CharacterController>();
            float radius = walker != null ? walker.radius : 0f;

            // With an AstarPath the graph is what was last scanned; without one the colliders are read afresh.
            var all = AstarPath.active == null ? ReadColliders() : (scanned ??= ReadColliders());
            var obstacles = new List<Bounds>();
            foreach (var (go, b) in all)
                if (go != gameObject && b.max.y > feet + Step && b.min.y < feet + Height) obstacles.Add(new Bounds(b.center, b.size + new Vector3(2 * radius, 0, 2 * radius)));

            float minX = Mathf.Min(start.x, end.x), maxX = Mathf.Max(start.x, end.x);
            float minZ = Mathf.Min(start.z, end.z), maxZ = Mathf.Max(start.z, end.z);
            foreach (var b in obstacles)
            {
                minX = Mathf.Min(minX, b.min.x); maxX = Mathf.Max(maxX, b.max.x);
                minZ = Mathf.Min(minZ, b.min.z); maxZ = Mathf.Max(maxZ, b.max.z);
            }
            float ox = Mathf.Floor((minX - Margin) / Cell) * Cell, oz = Mathf.Floor((minZ - Margin) / Cell) * Cell;
            int nx = Mathf.CeilToInt((maxX + Margin - ox) / Cell), nz = Mathf.CeilToInt((maxZ + Margin - oz) / Cell);
            var blocked = new bool[nx * nz];
            foreach (var b in obstacles)
            {
                int x0 = Mathf.Max(0, Mathf.FloorToInt((b.min.x - ox) / Cell)), x1 = Mathf.Min(nx, Mathf.CeilToInt((b.max.x - ox) / Cell));
                int z0 = Mathf.Max(0, Mathf.FloorToInt((b.min.z - oz) / Cell)), z1 = Mathf.Min(nz, Mathf.CeilToInt((b.max.z - oz) / Cell));
                for (int x = x0; x < x1; x++)
                    for (int z = z0; z < z1; z++)
                        blocked[x * nz + z] = true;
            }

            int CellOf(Vector3 v) => Mathf.Clamp((int)((v.x - ox) / Cell), 0, nx - 1) * nz + Mathf.Clamp((int)((v.z - oz) / Cell), 0, nz - 1);
            Vector3 Centre(int i) => new Vector3(ox + (i / nz + 0.5f) * Cell, start.y, oz + (i % nz + 0.5f) * Cell);

            int from = CellOf(start), goal = CellOf(end);
            blocked[from] = false;
            if (blocked[goal])
            {
                // An unwalkable target snaps to the nearest free cell.
                float best = float.MaxValue;
                for (int i = 0; i < blocked.Length; i++)
                {
                    if (blocked[i]) continue;
                    Vector3 c = Centre(i);
                    float d = (c.x - end.x) * (c.x - end.x) + (c.z - end.z) * (c.z - end.z);
                    if (d < best) { best = d; goal = i; }
                }
                end = Centre(goal);
            }

            var g = new float[blocked.Length];
            var parent = new int[blocked.Length];
            for (int i = 0; i < g.Length; i++) { g[i] = float.MaxValue; parent[i] = -1; }
            float H(int i)
            {
                float dx = Mathf.Abs(i / nz - goal / nz), dz = Mathf.Abs(i % nz - goal % nz);
                return Mathf.Max(dx, dz) + 0.41421356f * Mathf.Min(dx, dz);
            }
            var open = new PriorityQueue<int, float>();
            g[from] = 0f;
            open.Enqueue(from, H(from));
            while (open.TryDequeue(out int cur, out float f))
            {
                if (cur == goal) break;
                if (f > g[cur] + H(cur) + 1e-4f) continue;
                int cx = cur / nz, cz = cur % nz;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (dx == 0 && dz == 0) continue;
                        int x = cx + dx, z = cz + dz;
                        if (x < 0 || z < 0 || x >= nx || z >= nz || blocked[x * nz + z]) continue;
                        if (dx != 0 && dz != 0 && (blocked[x * nz + cz] || blocked[cx * nz + z])) continue;
                        int n = x * nz + z;
                        float cost = g[cur] + (dx != 0 && dz != 0 ? 1.41421356f : 1f);
                        if (cost >= g[n]) continue;
                        g[n] = cost;
                        parent[n] = cur;
                        open.Enqueue(n, cost + H(n));
                    }
            }

            if (g[goal] == float.MaxValue)
            {
                p.error = true;
                p.errorLog = "No walkable route from " + start + " to " + p.endPoint;
                return;
            }
            var cells = new List<int>();
            for (int i = goal; i != -1; i = parent[i]) cells.Add(i);
            cells.Reverse();
            p.vectorPath.Add(start);
            for (int i = 1; i < cells.Count - 1; i++) p.vectorPath.Add(Centre(cells[i]));
            p.vectorPath.Add(new Vector3(end.x, start.y, end.z));
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    void Awake()
    {
        active = this;
        Pathfinding.Seeker.scanned = null;
    }

    void OnEnable() { active = this; }

    void OnDestroy()
    {
        if (active == this) { active = null; Pathfinding.Seeker.scanned = null; }
    }

    public void Scan()
    {
        Pathfinding.Seeker.scanned = Pathfinding.Seeker.ReadColliders();
    }
}
