/*
 * Writes a ResourceCollection as an Int32 count, then an Int32 type and a value for each resource.
 * ReadResourceCollection reads back that same layout in that same order, so the two methods must
 * change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes every slot of a collection as its type and value, after their count.
/// </summary>
public static class ResourceCollectionSaver
{
    public static void Write(this BinaryWriter w, ResourceCollection collection)
    {
        w.Write(collection.Count);
        foreach (Resource r in collection)
        {
            w.Write((int)r.ResourceType);
            w.Write(r.Value);
        }
    }

    public static ResourceCollection ReadResourceCollection(this BinaryReader r)
    {
        // A count of 0 reads nothing and gives an empty collection, and so does a negative count,
        // because the loop never runs.
        int count = r.ReadInt32();
        List<Resource> resources = new List<Resource>();
        for (int i = 0; i < count; i++)
        {
            Resource.Type type = (Resource.Type)r.ReadInt32();
            resources.Add(new Resource(type, r.ReadInt32()));
        }
        return new ResourceCollection(resources);
    }
}
