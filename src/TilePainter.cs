/*
 * Edits and reads the island's ground tilemap. It paints a random ground patch under each new parc
 * slot, forces fixed cells around the ponton to be ground or empty, and saves or restores painted
 * cells through the game data. It also classifies cells for other code: beachPositions holds
 * ground cells whose sprite is not excluded, and seaPositions holds the centers of empty cells
 * inside a fixed rectangle. GetSeaPosition then starts a repeating HandleWaves that spawns wave
 * effects on those sea cells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilePainter : MonoBehaviour
{
    public TileBase ground;
    public Tilemap tilemap;
    /// <summary>
    /// Wave prefabs; HandleWaves picks one at random for each spawn.
    /// </summary>
    public GameObject[] waveFX;
    /// <summary>
    /// Filled by GenerateBeachTileList, with some cells shifted by CalculateBeachOffset.
    /// </summary>
    public List<Vector3Int> beachPositions;
    /// <summary>
    /// World-space cell centers filled by GetSeaPosition and sampled by HandleWaves.
    /// </summary>
    public List<Vector3> seaPositions;
    public Vector2 mapBoundaries;
    public TilemapCollider2D _collider;



    /// <summary>
    /// Removes each tile that has both a tile asset and a sprite. With no origin it covers the
    /// whole cell bounds, otherwise a 6 by 6 cell square around the origin. Coordinates truncate
    /// toward zero and the upper bound is excluded: an origin at x 2.7 gives 2 and clears columns
    /// -1 to 4.
    /// </summary>
    public void ClearMap(ParcSlot origin = null)
    {
        int minX, maxX, minY, maxY;
        if (origin == null)
        {
            minX = tilemap.cellBounds.min.x;
            maxX = tilemap.cellBounds.max.x;
            minY = tilemap.cellBounds.min.y;
            maxY = tilemap.cellBounds.max.y;
        }
        else
        {
            minX = (int)origin.transform.position.x - 3;
            maxX = (int)origin.transform.position.x + 3;
            minY = (int)origin.transform.position.y - 3;
            maxY = (int)origin.transform.position.y + 3;
        }

        for (int xPos = minX; xPos < maxX; xPos++)
        {
            for (int yPos = minY; yPos < maxY; yPos++)
            {
                Vector3Int position = new Vector3Int(xPos, yPos, 0);
                TileBase tileBase = tilemap.GetTile(position);
                Sprite sprite = tilemap.GetSprite(position);
                if (tileBase != null && sprite != null)
                {
                    Debug.Log("erase");
                    tilemap.SetTile(position, null);
                }
            }
        }
    }

    /// <summary>
    /// Paints ground once per slot; the generated flag makes later calls return at once.
    /// </summary>
    public void GetTilesUnderSlot(ParcSlot slot)
    {
        if(slot.generated)
        {
            return;
        }

        int rayon = 11;
        List<Vector3Int> tilesToAdd = new List<Vector3Int>();

        // Starts from the cell one unit below the slot.
        Vector3Int newPos = Vector3Int.FloorToInt(slot.transform.position + Vector3.down);


        for (int i = 0; i < 800; i++)
        {
            // Each of the 800 samples lands within 11 cells of newPos, and duplicates just repaint
            // the same cell.
            tilesToAdd.Add(newPos + Vector3Int.FloorToInt(Random.insideUnitCircle * rayon));
        }

        // The four diagonal neighbours are always included, whatever the random samples give.
        tilesToAdd.Add(newPos + new Vector3Int(-1, 1, 0));
        tilesToAdd.Add(newPos + new Vector3Int(-1, -1, 0));
        tilesToAdd.Add(newPos + new Vector3Int(1, -1, 0));
        tilesToAdd.Add(newPos + new Vector3Int(1, 1, 0));

        for (int i = 0; i < tilesToAdd.Count; i++)
        {
            // The whole coordinate is halved with integer division, which truncates toward zero,
            // so the patch centers on half of newPos with about half the radius. For example,
            // newPos (7,-3) plus offset (3,-4) gives (10,-7), which is painted at (5,-3).
            Paint(tilesToAdd[i] / 2);
        }

        slot.generated = true;
        List<Vector3Int> tilesToRemove = new List<Vector3Int>();

        for (int i = 0; i < tilesToRemove.Count; i++)
        {
            tilemap.SetTile(tilesToRemove[i] / 2, null);
        }
    }
    /// <summary>
    /// True only when the cell under every corner transform holds a tile. One empty cell makes it
    /// false, and a slot with no corners counts as on ground.
    /// </summary>
    public bool CheckIfDecoSlotOnGround(DecoSlot slot)
    {
        bool isOnGround = true;
        for (int i = 0; i < slot.cornerPositions.Length; i++)
        {
            Vector3Int cellPosition = tilemap.WorldToCell(slot.cornerPositions[i].position);
            if (tilemap.GetTile(cellPosition) == null)
            {
                isOnGround = false;
            }
        }

        return isOnGround;
    }

    /// <summary>
    /// Plays click feedback where the pointer hits the map, unless the pointer is over the HUD. An
    /// empty cell plays a water sound and the first click effect, and a tiled cell plays a sand
    /// sound and the second, so clicFXs needs at least two entries.
    /// </summary>
    public void GetTileClic(Vector3 mousePos)
    {
        Vector3Int cellPosition = tilemap.WorldToCell(mousePos);
        TileBase tileBase = tilemap.GetTile(cellPosition);
        Debug.Log(cellPosition);

        if (!ParcManager.Instance.parcUI.hoverHUD)
        {
            if (tileBase == null)
            {
                Instantiate(ParcManager.Instance.clicFXs[0], mousePos, Quaternion.identity);
                AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicWaterSounds));
            }
            else
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicSandSounds));
                Instantiate(ParcManager.Instance.clicFXs[1], mousePos, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Rebuilds beachPositions from scratch by scanning the cell bounds, whose max is exclusive, so
    /// each cell is visited once.
    /// </summary>
    public void GenerateBeachTileList()
    {
        beachPositions = new List<Vector3Int>();
        int minX, maxX, minY, maxY;
        minX = tilemap.cellBounds.min.x;
        maxX = tilemap.cellBounds.max.x;
        minY = tilemap.cellBounds.min.y;
        maxY = tilemap.cellBounds.max.y;
        for (int xPos = minX; xPos < maxX; xPos++)
        {
            for (int yPos = minY; yPos < maxY; yPos++)
            {
                Vector3Int position = new Vector3Int(xPos, yPos, 0);
                TileBase tileBase = tilemap.GetTile(position);
                Sprite sprite = tilemap.GetSprite(position);
                // A cell counts as beach when it has a tile and a sprite, is not a ponton cell,
                // and its sprite name is not in this list. The names are exact, case-sensitive
                // string comparisons.
                if (tileBase != null && sprite != null && !CheckPontonTile(position) && sprite.name != "tileset_parc_V00_16" && sprite.name != "tileset_parc_V00_17" && sprite.name != "tileset_parc_V00_51" && sprite.name != "tileset_parc_V00_24" && sprite.name != "tileset_parc_V00_21" && sprite.name != "tileset_parc_V00_4" && sprite.name != "tileset_parc_V00_5" && sprite.name != "tileset_parc_V00_31" && sprite.name != "tileset_parc_V00_6" && sprite.name != "tileset_parc_V00_10" && sprite.name != "tileset_parc_V00_25" && sprite.name != "tileset_parc_V00_32" && sprite.name != "tileset_parc_V00_39" && sprite.name != "tileset_parc_V00_40" && sprite.name != "tileset_parc_V00_54" && sprite.name != "tileset_parc_V00_55" && sprite.name != "tileset_parc_V00_22" && sprite.name != "tileset_parc_V00_23" && sprite.name != "tileset_parc_V00_7" && sprite.name != "tileset_parc_V00_8" && sprite.name != "tileset_parc_V00_0" && sprite.name != "tileset_parc_V00_3" && sprite.name != "tileset_parc_V00_45" && sprite.name != "tileset_parc_V00_48" && sprite.name != "tileset_parc_V00_41" && sprite.name != "tileset_parc_V00_42" && sprite.name != "tileset_parc_V00_56" && sprite.name != "tileset_parc_V00_57" && sprite.name != "tileset_parc_V00_53" && sprite.name != "tileset parc_V01_17" && sprite.name != "tileset parc_V01_15" && sprite.name != "tileset parc_V01_18" && sprite.name != "tileset parc_V01_47" && sprite.name != "tileset parc_V01_63" && sprite.name != "tileset parc_V01_33" && sprite.name != "tileset parc_V01_34" && sprite.name != "tileset parc_V01_31" && sprite.name != "tileset parc_V01_75" && sprite.name != "tileset parc_V01_78" && sprite.name != "tileset parc_V01_85" && sprite.name != "tileset parc_V01_87" && sprite.name != "tileset parc_V01_88" && sprite.name != "tileset parc_V01_93" && sprite.name != "tileset parc_V01_101" && sprite.name != "tileset parc_V01_113" && sprite.name != "tileset parc_V01_116" && sprite.name != "tileset parc_V01_123" && sprite.name != "tileset parc_V01_125" && sprite.name != "tileset parc_V01_126" && sprite.name != "tileset parc_V01_131" && sprite.name != "tileset parc_V01_139" && sprite.name != "tileset parc_V01_151" && sprite.name != "tileset parc_V01_153" && sprite.name != "tileset parc_V01_154" && sprite.name != "tileset parc_V01_161" && sprite.name != "tileset parc_V01_163" && sprite.name != "tileset parc_V01_164" && sprite.name != "tileset parc_V01_169" && sprite.name != "tileset parc_V01_177" && sprite.name != "tileset parc_V01_189" && sprite.name != "tileset parc_V01_191" && sprite.name != "tileset parc_V01_192" && sprite.name != "tileset parc_V01_201" && sprite.name != "tileset parc_V01_202" && sprite.name != "tileset parc_V01_207" && sprite.name != "tileset parc_V01_215")
                {
                    // The stored position may move one cell away from the scanned cell, depending
                    // on the sprite.
                    position = CalculateBeachOffset(position, sprite.name);
                    beachPositions.Add(position);
                }
            }
        }
    }

    /// <summary>
    /// True for the ten cells with x from -2 to 2 and y of -15 or -14. The two-argument constructor
    /// sets z to 0, so a position with any other z never matches.
    /// </summary>
    public bool CheckPontonTile(Vector3Int pos)
    {
        List<Vector3Int> pontonTiles = new List<Vector3Int>();

        pontonTiles.Add(new Vector3Int(2, -15));
        pontonTiles.Add(new Vector3Int(1, -15));
        pontonTiles.Add(new Vector3Int(0, -15));
        pontonTiles.Add(new Vector3Int(-1, -15));
        pontonTiles.Add(new Vector3Int(-2, -15));
        pontonTiles.Add(new Vector3Int(2, -14));
        pontonTiles.Add(new Vector3Int(1, -14));
        pontonTiles.Add(new Vector3Int(0, -14));
        pontonTiles.Add(new Vector3Int(-1, -14));
        pontonTiles.Add(new Vector3Int(-2, -14));
        for(int i = 0; i < pontonTiles.Count; i++)
        {
            if(pontonTiles[i] == pos)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two sprite names move the position one cell up or one cell right, and any other name returns
    /// it unchanged.
    /// </summary>
    public Vector3Int CalculateBeachOffset(Vector3Int position, string name)
    {
        Vector3Int newPos = position;
        switch(name)
        {
            case "tileset_parc_V00_46":
                newPos += new Vector3Int(0, 1, 0);
            break;

            case "tileset_parc_V00_15":
                newPos += new Vector3Int(1, 0, 0);
            break;
        }
        return newPos;
    }

    /// <summary>
    /// Forces ground on 18 fixed cells: rows -15 and -14, plus short columns at x 3 and -4 up to
    /// row -12. It then clears 16 cells with x from -2 to 1 and y from -16 to -19. Clearing runs
    /// after painting, so the two sets must not overlap or painted cells would be removed.
    /// </summary>
    public void SecurePonton()
    {
        List<Vector3Int> pontonTiles = new List<Vector3Int>();

        pontonTiles.Add(new Vector3Int(2, -15));
        pontonTiles.Add(new Vector3Int(1, -15));
        pontonTiles.Add(new Vector3Int(0, -15));
        pontonTiles.Add(new Vector3Int(-1, -15));
        pontonTiles.Add(new Vector3Int(-2, -15));
        pontonTiles.Add(new Vector3Int(-3, -15));
        

        pontonTiles.Add(new Vector3Int(3, -14));
        pontonTiles.Add(new Vector3Int(2, -14));
        pontonTiles.Add(new Vector3Int(1, -14));
        pontonTiles.Add(new Vector3Int(0, -14));
        pontonTiles.Add(new Vector3Int(-1, -14));
        pontonTiles.Add(new Vector3Int(-2, -14));
        pontonTiles.Add(new Vector3Int(-3, -14));
        pontonTiles.Add(new Vector3Int(-4, -14));


        pontonTiles.Add(new Vector3Int(3, -13));
        pontonTiles.Add(new Vector3Int(-4, -13));
        pontonTiles.Add(new Vector3Int(3, -12));
        pontonTiles.Add(new Vector3Int(-4, -12));



        for (int i = 0; i < pontonTiles.Count; i++)
        {
            Paint(pontonTiles[i]);
        }

        List<Vector3Int> pontonTilesToRemove = new List<Vector3Int>();

        pontonTilesToRemove.Add(new Vector3Int(1, -16));
        pontonTilesToRemove.Add(new Vector3Int(0, -16));
        pontonTilesToRemove.Add(new Vector3Int(-1, -16));
        pontonTilesToRemove.Add(new Vector3Int(-2, -16));

        pontonTilesToRemove.Add(new Vector3Int(1, -17));
        pontonTilesToRemove.Add(new Vector3Int(0, -17));
        pontonTilesToRemove.Add(new Vector3Int(-1, -17));
        pontonTilesToRemove.Add(new Vector3Int(-2, -17));

        pontonTilesToRemove.Add(new Vector3Int(1, -18));
        pontonTilesToRemove.Add(new Vector3Int(0, -18));
        pontonTilesToRemove.Add(new Vector3Int(-1, -18));
        pontonTilesToRemove.Add(new Vector3Int(-2, -18));

        pontonTilesToRemove.Add(new Vector3Int(1, -19));
        pontonTilesToRemove.Add(new Vector3Int(0, -19));
        pontonTilesToRemove.Add(new Vector3Int(-1, -19));
        pontonTilesToRemove.Add(new Vector3Int(-2, -19));

        for (int i = 0; i < pontonTilesToRemove.Count; i++)
        {
            tilemap.SetTile(pontonTilesToRemove[i], null);
        }
    }

    /// <summary>
    /// Every painted cell gets the same ground tile asset.
    /// </summary>
    public void Paint(Vector3Int position)
    {
        tilemap.SetTile(position, ground);
    }
    /// <summary>
    /// Paints ground on each saved cell without clearing the map first, so cells already painted
    /// stay.
    /// </summary>
    public void LoadIslandMap()
    {
        Vector3Int[] savedTiles = OptionMenu.Instance.gameData.islandTiles;
        for (int i = 0; i < savedTiles.Length; i++)
        {
            tilemap.SetTile(savedTiles[i], ground);
        }
    }

    public void SaveIslandMap()
    {
        OptionMenu.Instance.gameData.islandTiles = GetTileData(tilemap);
    }

    /// <summary>
    /// Collects, row by row, every cell inside the given tilemap's origin and size that has a
    /// sprite. Only positions are kept, so LoadIslandMap restores each one as the ground tile,
    /// whatever it held when saved.
    /// </summary>
    public Vector3Int[] GetTileData(Tilemap tilemap)
    {
        List<Vector3Int> tileList = new List<Vector3Int>();

        for (int y = tilemap.origin.y; y < tilemap.origin.y + tilemap.size.y; y++)
        {
            for (int x = tilemap.origin.x; x < tilemap.origin.x + tilemap.size.x; x++)
            {
                Vector3Int position = new Vector3Int(x, y, 0);
                if (tilemap.GetSprite(position) != null)
                {
                    tileList.Add(position);
                }

            }
        }

        return tileList.ToArray();
    }

    /// <summary>
    /// Rebuilds seaPositions from empty cells inside the cell bounds with x from -33 to 33 and y
    /// from -22 to 18, storing each cell's world-space center.
    /// </summary>
    public void GetSeaPosition()
    {
        int minX, maxX, minY, maxY;
        minX = tilemap.cellBounds.min.x;
        maxX = tilemap.cellBounds.max.x;
        minY = tilemap.cellBounds.min.y;
        maxY = tilemap.cellBounds.max.y;
        seaPositions = new List<Vector3>();
        for (int xPos = minX; xPos < maxX; xPos++)
        {
            for (int yPos = minY; yPos < maxY; yPos++)
            {
                Vector3Int position = new Vector3Int(xPos, yPos, 0);
                TileBase tileBase = tilemap.GetTile(position);
                if (tileBase == null && position.y < 19 && position.y > -23 && position.x > -34 && position.x < 34)
                {
                    seaPositions.Add(tilemap.GetCellCenterWorld(position));
                }
            }
        }
        // Cancelling first keeps repeated calls from stacking several HandleWaves loops; the new
        // loop runs at once and then every 0.3 s.
        CancelInvoke("HandleWaves");
        InvokeRepeating("HandleWaves", 0f, 0.3f);
    }

    /// <summary>
    /// Does nothing while parc animation is paused. Otherwise it spawns 10 to 19 wave effects,
    /// since Random.Range excludes its int maximum.
    /// </summary>
    public void HandleWaves()
    {
        if (ParcManager.Instance.parcAnimationPaused)
        {
            return;
        }
        GameObject SpawnFX = null;
        int randOccurences = Random.Range(10, 20);
        List<int> randoms = new List<int>();
        for (int i = 0; i < randOccurences; i++)
        {
            int rand = Random.Range(0, seaPositions.Count);

            // Redraws until the index is new, so each sea cell gets at most one wave per call.
            while (randoms.Contains(rand))
            {
                rand = Random.Range(0, seaPositions.Count);
            }
            randoms.Add(rand);
            SpawnFX = Instantiate(waveFX[Random.Range(0, waveFX.Length)], seaPositions[rand], Quaternion.identity);
            SpawnFX.transform.parent = transform;
        }
    }

}
