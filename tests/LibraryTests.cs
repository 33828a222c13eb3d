/*
 * These tests call the resource, dictionary, grid, property and settings types directly, mostly
 * without playing. A resource collection has four slots, Money, Gold, Happiness and Level, in that
 * order. The last test plays first so that a large happiness gain runs through GameController.self
 * and its level-up boards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The library calls and the rules under the jobs.
/// </summary>
public class LibraryTests : Play
{
    /// <summary>
    /// Builds a collection holding only money and gold, with the other two slots at 0.
    /// </summary>
    static ResourceCollection Of(int money, int gold)
    {
        return new ResourceCollection(new[] { new Resource(Resource.Type.Money, money), new Resource(Resource.Type.Gold, gold) });
    }

    static int[] Values(ResourceCollection c) { return c.Select(r => r.Value).ToArray(); }

    [Fact]
    public void ResourceCollectionComparesAddsSubtractsAndMultipliesSlotBySlot()
    {
        ResourceCollection wallet = Of(100, 3);
        Assert.True(wallet.Includes(Of(100, 0)));
        Assert.False(wallet.Includes(Of(50, 4)));
        Assert.True(Of(0, 3).Excludes(wallet));
        Assert.False(Of(101, 0).Excludes(wallet));

        var changes = new List<string>();
        wallet.Subscribe((s, o) => changes.Add(s + "=" + o));
        // Subtracting 150 from 100 stops at 0 and 3 − 1 leaves 2. Only those two changed slots are
        // reported, while Multiply reports all four slots. Multiplying by 0.5 truncates 7 to 3 and
        // 2 to 1.
        wallet.Subtract(Of(150, 1));
        Assert.Equal(new[] { 0, 2, 0, 0 }, Values(wallet));
        wallet.Add(Of(7, 0));
        wallet.Multiply(0.5f);
        Assert.Equal(new[] { 3, 1, 0, 0 }, Values(wallet));
        Assert.Equal(new[] { "Money=0", "Gold=2", "Money=7", "Money=3", "Gold=1", "Happiness=0", "Level=0" }, changes);

        wallet.Add(new Resource(Resource.Type.Level, 0));
        // The Level slot holds 0, so a Level resource of 5 is not found.
        bool holdsLevel = wallet.Contains(new Resource(Resource.Type.Level, 5));
        Assert.False(holdsLevel);
        // Removing a Money resource of 1 from 3 returns true and leaves the slot at 0, not 2,
        // while the collection keeps all four slots.
        Assert.True(wallet.Remove(new Resource(Resource.Type.Money, 1)));
        Assert.Equal(0, wallet[Resource.Type.Money]);
        Assert.Equal(4, wallet.Count);
    }

    [Fact]
    public void ACollectionSavedToABinaryWriterReadsBackWhole()
    {
        var stream = new MemoryStream();
        new BinaryWriter(stream).Write(Of(1234, 56));
        stream.Position = 0;
        Assert.Equal(new[] { 1234, 56, 0, 0 }, Values(new BinaryReader(stream).ReadResourceCollection()));
    }

    /// <summary>
    /// OnBeforeSerialize lays the values out in declaration order, so Money 3 and Happiness 7
    /// become 3, 0, 7, 0, and OnAfterDeserialize maps the list back onto the keys.
    /// </summary>
    [Fact]
    public void EnumDictionaryKeepsItsValuesInDeclarationOrderForSerialization()
    {
        var d = new EnumDictionary<Resource.Type, int>();
        d.Base[Resource.Type.Happiness] = 7;
        d.Base[Resource.Type.Money] = 3;
        d.OnBeforeSerialize();
        Assert.Equal(new[] { 3, 0, 7, 0 }, d.resource_counts);
        d.resource_counts = new List<int> { 1, 2, 3, 4 };
        d.OnAfterDeserialize();
        Assert.Equal(4, d.Base[Resource.Type.Level]);
        Assert.Equal(new[] { 1, 2, 3, 4 }, (IEnumerable<int>)d);

        var values = new EnumDictionary<Resource.Type, int>();
        values.Add(5);
        values.Add(8);
        // Inserting 6 at index 1 shifts 8 to the third slot, which is Happiness.
        values.Insert(1, 6);
        Assert.Equal(new[] { 5, 6, 8 }, (IEnumerable<int>)values);
        Assert.Equal(8, values.Base[Resource.Type.Happiness]);
    }

    [Fact]
    public void GridCellsAreEqualByCoordinates()
    {
        Assert.Equal(new GridCell(2, -3), new GridCell(2, -3));
        Assert.NotEqual(new GridCell(1, 0), new GridCell(0, 10000));
        Assert.False(new GridCell(1, 1).Equals("1,1"));
    }

    /// <summary>
    /// The value is null when DataContext is unset or when the path names no member.
    /// </summary>
    [Fact]
    public void PropertyReadsAndWritesByNameAndIsNullWhenUnset()
    {
        Text text = new GameObject("Label", typeof(Text)).GetComponent<Text>();
        var p = new Property { DataContext = text.gameObject, Source = text, Path = "text" };
        p.Value = "hello";
        Assert.Equal("hello", text.text);
        Assert.Equal(typeof(string), p.Type);
        Assert.Null(new Property { Source = text, Path = "text" }.Value);
        Assert.Null(new Property { DataContext = text.gameObject, Source = text, Path = "missing" }.Value);
    }

    /// <summary>
    /// The award for level 4 is 650 money and 2 gold, against 350 and 1 for level 1. The exchange
    /// tiers pair 2, 5, 10 and 25 gold with 1000, 5000, 15000 and 50000 money.
    /// </summary>
    [Fact]
    public void SettingsGiveTheAwardsAndTheExchangeTiers()
    {
        Assert.Equal(new[] { 650, 2, 0, 0 }, Values(StaticGameSettings.LevelAward(4)));
        var tiers = new[] { (2, 1000), (5, 5000), (10, 15000), (25, 50000) };
        for (int i = 0; i < tiers.Length; i++)
        {
            var s = (StaticGameSettings.ExchangeScheme)i;
            Assert.Equal(tiers[i], (StaticGameSettings.ExchangeCost(s)[Resource.Type.Gold], StaticGameSettings.ExchangeGain(s)[Resource.Type.Money]));
        }
    }

    /// <summary>
    /// 500 happiness passes three thresholds at once, paying the awards for levels 1, 2 and 3 (350
    /// + 450 + 550 money and 1 gold each, 5 + 3 gold). The next threshold becomes 1064, and the
    /// board shows the last new level.
    /// </summary>
    [Fact]
    public void ALargeGainPassesSeveralThresholdsWithAnAwardForEach()
    {
        Do("click Play");
        GameController.self.AddMoney(new ResourceCollection(new[] { new Resource(Resource.Type.Happiness, 500) }));
        Assert.Equal(3, Count(Resource.Type.Level));
        Assert.Equal(1064, GameController.self.nextLevelHappiness);
        Assert.Equal(1000 + 350 + 450 + 550, Count(Resource.Type.Money));
        Assert.Equal(5 + 3, Count(Resource.Type.Gold));
        Assert.Contains("NewLevel: 3", Screen);
    }
}
