/*
 * Holds fixed balance numbers: upgrade and happiness multipliers, rewards, level awards and
 * gold-to-money exchange offers. Every ResourceCollection getter builds a new instance per call,
 * so a caller changing one leaves later results untouched.
 */
using UnityEngine;

public static class StaticGameSettings
{
    public static float UpdgradeCostCoefficient
    {
        get { return 1.1f; }
    }
    public static float UpdgradeGaveCoefficient
    {
        get { return 1.05f;  }
    }
    public static float UpdgradeTimeCoefficient
    {
        get { return 1.5f; }
    }

    public static float NextLevelHappiness
    {
        get { return 2.2f; }
    }

    public static ResourceCollection BoostCost
    {
        get { return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 2) }); }
    }
    public static ResourceCollection GoldReward
    {
        get { return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 1) }); }
    }
    public static ResourceCollection MoneyReward
    {
        get { return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 250) }); }
    }

    /// <summary>
    /// Money grows by 100 per level and gold by one every four levels, the cast truncating. Level 3
    /// gives 550 money and 1 gold, and level 4 gives 650 and 2.
    /// </summary>
    public static ResourceCollection LevelAward(int level)
    {
        return new ResourceCollection(new[] {
            new Resource(Resource.Type.Money, 250 + 100 * level),
            new Resource(Resource.Type.Gold, 1 + (int)(level * 0.25f))
        });
    }

    public enum ExchangeScheme
    {
        GoldToMoney0,
        GoldToMoney1,
        GoldToMoney2,
        GoldToMoney3,
    }

    /// <summary>
    /// Cost and gain pair up by scheme: 2 gold for 1000 money, 5 for 5000, 10 for 15000, 25 for
    /// 50000. Money per gold rises from 500 to 2000.
    /// </summary>
    public static ResourceCollection ExchangeCost(ExchangeScheme s)
    {
        switch (s)
        {
            case ExchangeScheme.GoldToMoney0: return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 2) });
            case ExchangeScheme.GoldToMoney1: return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 5) });
            case ExchangeScheme.GoldToMoney2: return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 10) });
            case ExchangeScheme.GoldToMoney3: return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 25) });
        }
        // An undefined scheme value, such as an out-of-range cast, costs zero gold.
        return new ResourceCollection(new[] { new Resource(Resource.Type.Gold, 0) });
    }

    public static ResourceCollection ExchangeGain(ExchangeScheme s)
    {
        switch (s)
        {
            case ExchangeScheme.GoldToMoney0: return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 1000) });
            case ExchangeScheme.GoldToMoney1: return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 5000) });
            case ExchangeScheme.GoldToMoney2: return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 15000) });
            case ExchangeScheme.GoldToMoney3: return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 50000) });
        }
        // Undefined schemes likewise yield zero money.
        return new ResourceCollection(new[] { new Resource(Resource.Type.Money, 0) });
    }
}
