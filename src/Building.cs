using System;
using UnityEngine;

/// <summary>
/// A kind of building as the library holds it: its data, its icon and the model drawn for it.
/// </summary>
[Serializable]
public class Building
{
    public enum Type
    {
        Market,
        Office,
        Industrial,
        Decoration,
        House,
        Road
    }

    /// <summary>
    /// The cells a building covers, width by height from its own cell up.
    /// </summary>
    [Serializable]
    public class Mask
    {
        public int width = 1;
        public int height = 1;

        public void ForEach(int x, int y, Action<int, int> action)
        {
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    action(x + i, y + j);
        }

        /// <summary>
        /// True when occupied is false for every covered cell.
        /// </summary>
        public bool Test(int x, int y, Func<int, int, bool> occupied)
        {
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    if (occupied(x + i, y + j))
                        return false;
            return true;
        }
    }

    /// <summary>
    /// time is the seconds of one work cycle at level 1; 0 means the building never produces.
    /// </summary>
    [Serializable]
    public class Properties
    {
        public ResourceCollection cost = new ResourceCollection();
        public ResourceCollection onPress = new ResourceCollection();
        public ResourceCollection onBuild = new ResourceCollection();
        public float time;
    }

    [Serializable]
    public class Data
    {
        public string buildingName;
        public Type buildingType;
        public Mask mask = new Mask();
        public Properties baseProperties = new Properties();
    }

    public Data data = new Data();
    public Sprite icon;
    public GameObject model;

    public void Init(Building other)
    {
        data = other.data;
        icon = other.icon;
        model = other.model;
    }

    public bool CanBuild()
    {
        return GameController.self.EnoughMoney(data.baseProperties.cost);
    }
}
