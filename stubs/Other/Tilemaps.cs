// Stand-in for Unity's Tilemap module (Grid, UnityEngine.Tilemaps); Unity is not rebuilt here.
// Cells are kept in a dictionary; positions use the cell size of the parent Grid and the tilemap's transform.
// RuleTile stands in for an auto-tiling tile (2D Tilemap Extras) in its plainest form: its sprite depends on the neighbours.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Grid : Behaviour
    {
        public Vector3 cellSize = new Vector3(1, 1, 1);
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    // A cell with land on all eight sides shows innerSprite (the island's inside), any other cell the tile's sprite (the shore).
    public class RuleTile : Tile
    {
        public Sprite innerSprite;
    }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> cells = new Dictionary<Vector3Int, TileBase>();
        // Like Unity, the bounds grow when a tile is set outside them, are not shrunk when tiles are erased,
        // and can be set through origin and size (as a scene's tilemap that spans the sea would have them).
        Vector3Int min, max; // max exclusive

        public BoundsInt cellBounds { get { return new BoundsInt(min, max - min); } }
        public Vector3Int origin { get { return min; } set { var s = size; min = value; max = value + s; } }
        public Vector3Int size { get { return max - min; } set { max = min + value; } }

        internal int tileCount { get { return cells.Count; } }
        internal IEnumerable<Vector3Int> paintedCells { get { return cells.Keys; } }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) { cells.Remove(position); return; }
            if (min == max) { min = position; max = position + new Vector3Int(1, 1, 1); }
            else
            {
                min = new Vector3Int(Mathf.Min(min.x, position.x), Mathf.Min(min.y, position.y), Mathf.Min(min.z, position.z));
                max = new Vector3Int(Mathf.Max(max.x, position.x + 1), Mathf.Max(max.y, position.y + 1), Mathf.Max(max.z, position.z + 1));
            }
            cells[position] = tile;
        }

        public TileBase GetTile(Vector3Int position)
        {
            TileBase t;
            return cells.TryGetValue(position, out t) && t != null ? t : null;
        }

        public Sprite GetSprite(Vector3Int position)
        {
            var tile = GetTile(position) as Tile;
            if (tile is RuleTile rule && Surrounded(position)) return rule.innerSprite;
            return tile != null ? tile.sprite : null;
        }

        bool Surrounded(Vector3Int position)
        {
            for (int x = -1; x <= 1; x++)
                for (int y = -1; y <= 1; y++)
                    if (!HasTile(position + new Vector3Int(x, y, 0))) return false;
            return true;
        }

        public bool HasTile(Vector3Int position) { return GetTile(position) != null; }

        internal Vector3 CellSize
        {
            get
            {
                var grid = GetComponentInParent<Grid>();
                return grid != null ? grid.cellSize : new Vector3(1, 1, 1);
            }
        }

        public Vector3 CellToWorld(Vector3Int cell)
        {
            var cs = CellSize;
            return transform.TransformPoint(new Vector3(cell.x * cs.x, cell.y * cs.y, cell.z * cs.z));
        }

        public Vector3Int WorldToCell(Vector3 world)
        {
            var cs = CellSize;
            var local = transform.InverseTransformPoint(world);
            return new Vector3Int(Mathf.FloorToInt(local.x / cs.x), Mathf.FloorToInt(local.y / cs.y), cs.z == 0 ? 0 : Mathf.FloorToInt(local.z / cs.z));
        }

        public Vector3 GetCellCenterWorld(Vector3Int cell)
        {
            var cs = CellSize;
            return transform.TransformPoint(new Vector3((cell.x + 0.5f) * cs.x, (cell.y + 0.5f) * cs.y, cell.z * cs.z));
        }
    }

    // Collides on the painted cells of the Tilemap on its object.
    public class TilemapCollider2D : Collider2D
    {
        Tilemap map { get { return GetComponent<Tilemap>(); } }

        public override Bounds bounds
        {
            get
            {
                var m = map;
                if (m == null || m.tileCount == 0) return new Bounds(transform.position, Vector3.zero);
                bool first = true;
                Vector3 lo = Vector3.zero, hi = Vector3.zero;
                foreach (var c in m.paintedCells)
                {
                    var a = m.CellToWorld(c);
                    var b = m.CellToWorld(c + new Vector3Int(1, 1, 0));
                    if (first) { lo = a; hi = a; first = false; }
                    lo = Min(Min(lo, a), b); hi = Max(Max(hi, a), b);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
        static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

        internal override bool ContainsPoint(Vector2 point)
        {
            var m = map;
            return m != null && m.HasTile(m.WorldToCell(new Vector3(point.x, point.y, m.transform.position.z)));
        }
    }
}
