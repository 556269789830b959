/*
 * Builds flat vertex-coloured ring meshes for shop slots and caches them per rarity in static
 * dictionaries, so each mesh is built once and then shared; nothing here clears them. The base is
 * a full disc from radius 0 to 1, while parts are narrower ring sectors whose sweep divides the
 * circle by the rarity's part count. GetSlotCover returns the same cached mesh as GetSlotBase.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ShopSlotMeshBuilder
{
    private const int CIRCLE_SEGMENTS = 48;
    private const float START_ANGLE = 90f;
    private const float PART_INNER_RADIUS = 0.6f;
    private const float PART_OUTER_RADIUS = 0.95f;
    private const float PART_GAP_DEGREES = 4f;

    private static readonly Color lockedPartColor = new Color(0.3f, 0.3f, 0.3f, 1);

    private static readonly Dictionary<CosmeticItem.Rarity, Mesh> slotBases = new Dictionary<CosmeticItem.Rarity, Mesh>();
    private static readonly Dictionary<CosmeticItem.Rarity, Mesh> unlockedParts = new Dictionary<CosmeticItem.Rarity, Mesh>();
    private static readonly Dictionary<CosmeticItem.Rarity, Mesh> lockedParts = new Dictionary<CosmeticItem.Rarity, Mesh>();

    public static Mesh GetSlotBase(CosmeticItem.Rarity rarity)
    {
        return Cached(slotBases, rarity, () => BuildRingSector("SlotBase", 0, 1, 360, CosmeticItem.Colors.GetRarityColor(rarity, false)));
    }

    public static Mesh GetUnlockedSlotPart(CosmeticItem.Rarity rarity)
    {
        return Cached(unlockedParts, rarity, () => BuildPart("UnlockedSlotPart", rarity, CosmeticItem.Colors.GetRarityColor(rarity, true)));
    }

    public static Mesh GetLockedSlotPart(CosmeticItem.Rarity rarity)
    {
        return Cached(lockedParts, rarity, () => BuildPart("LockedSlotPart", rarity, lockedPartColor));
    }

    public static Mesh GetSlotCover(CosmeticItem.Rarity rarity)
    {
        return GetSlotBase(rarity);
    }

    private static Mesh Cached(Dictionary<CosmeticItem.Rarity, Mesh> cache, CosmeticItem.Rarity rarity, System.Func<Mesh> build)
    {
        Mesh mesh;
        if (!cache.TryGetValue(rarity, out mesh))
        {
            mesh = build();
            // The built mesh is stored before returning, so later calls for this rarity reuse it
            // instead of building again.
            cache[rarity] = mesh;
        }
        return mesh;
    }

    private static Mesh BuildPart(string name, CosmeticItem.Rarity rarity, Color color)
    {
        int parts = CosmeticItem.PartsForRarity(rarity);
        // Four parts give 90° minus the 4° gap, so 86°; a single part keeps the full 360° with no
        // gap.
        float angle = 360f / parts;
        if (parts > 1)
            angle -= PART_GAP_DEGREES;
        return BuildRingSector(name, PART_INNER_RADIUS, PART_OUTER_RADIUS, angle, color);
    }

    // a flat ring sector in the XY plane that starts at the top and runs clockwise
    private static Mesh BuildRingSector(string name, float innerRadius, float outerRadius, float angle, Color color)
    {
        // The segment count scales with the sweep and is at least 2; an 86° sector gets ceil(48 ×
        // 86 / 360) = 12 segments.
        int segments = Mathf.Max(2, Mathf.CeilToInt(CIRCLE_SEGMENTS * angle / 360f));
        var vertices = new Vector3[(segments + 1) * 2];
        var colors = new Color[vertices.Length];
        var triangles = new int[segments * 6];

        for (int i = 0; i <= segments; i++)
        {
            float a = (START_ANGLE - angle * i / segments) * Mathf.Deg2Rad;
            var dir = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
            // Even indices hold the inner edge and odd indices the outer edge, so pairs v, v+1 and
            // v+2, v+3 bound one segment's quad.
            vertices[i * 2] = dir * innerRadius;
            vertices[i * 2 + 1] = dir * outerRadius;
            colors[i * 2] = color;
            colors[i * 2 + 1] = color;
        }

        for (int i = 0; i < segments; i++)
        {
            int v = i * 2;
            int t = i * 6;
            // Each quad is split into two triangles along its diagonal from inner vertex v to
            // outer vertex v+3.
            triangles[t] = v;
            triangles[t + 1] = v + 1;
            triangles[t + 2] = v + 3;
            triangles[t + 3] = v;
            triangles[t + 4] = v + 3;
            triangles[t + 5] = v + 2;
        }

        var mesh = new Mesh();
        mesh.name = name;
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        return mesh;
    }
}
