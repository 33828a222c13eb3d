/*
 * Holds the player's resources and routes their change notifications, and runs save and load,
 * spending, currency exchange, rewarded ads, scene changes and the sound setting. The
 * ResourceCollection raises (name, value) pairs. Awake turns each name back into a Resource.Type,
 * and onResourceChanged then fires the per-type event that Subscribe registered; names that are
 * not resource types get float events instead. Start is skipped in the menu scene: it hooks
 * Happiness, loads the save file or first writes the default level asset into it, and only then
 * hooks Level. HappinessChanged raises the threshold field and the level whenever happiness
 * reaches the threshold.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Events.Properties;
using UnityEngine.Advertisements;

using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour, ISubscribablePropertyCollection  {

    public ResourceCollection playerResource;
    public GUIController gui;
    public BuildingMaker library;
    public LevelController level;
    /// <summary>
    /// Each Awake sets this to the newest instance, and GoMenu reaches the level through it.
    /// </summary>
    public static GameController self;
    /// <summary>
    /// Happiness needed for the next level; it is saved with the resources and multiplied by
    /// StaticGameSettings.NextLevelHappiness at each level gained.
    /// </summary>
    public int nextLevelHappiness;

    /// <summary>
    /// Placement names passed to the Advertisement API for plain and rewarded ads.
    /// </summary>
    public string AdsZone = "defaultZone";
    public string RewardedAdsZone = "rewardedVideoZone";

    //Events
    Dictionary<Resource.Type, CountChangedEvent> onResourceChangedEvents;
    /// <summary>
    /// Events for names that do not parse as a Resource.Type, such as "Relation", which carries the
    /// fraction of the way to the next level.
    /// </summary>
    Dictionary<string, FloatChangedEvent> customFloatEvents;
    private class CountChangedEvent: UnityEvent<int>{}

    private class FloatChangedEvent: UnityEvent<float> { }


    public bool menu;
    private void Awake()
    {
        self = this;

        //Events
        onResourceChangedEvents = new Dictionary<Resource.Type, CountChangedEvent>();
        customFloatEvents = new Dictionary<string, FloatChangedEvent>();


        // Names arrive as strings and are parsed back into Resource.Type, so every property the
        // collection notifies must be an enum name, and its value is unboxed as an int.
        playerResource.Subscribe((string s, object o) => onResourceChanged((Resource.Type)System.Enum.Parse(typeof(Resource.Type), s), (int)o) );

    }
    void Start ()
    {
        if (menu)
            return;
        // Happiness is hooked before level.Load runs, so Happiness changes raised while loading
        // already reach HappinessChanged.
        Subscribe("Happiness", ( (string s, object o) => HappinessChanged(s, (int)o) ) ) ;
        string path = Application.persistentDataPath + "/save.dat";
        
        if (File.Exists(path))       
        {
            level.Load(path);
        } else
        {
            // With no save yet, the bundled default_level text asset is copied byte for byte to
            // the save path and then loaded the same way as an existing save.
            TextAsset defaultLevel = Resources.Load<TextAsset>("default_level");
            if (defaultLevel == null)
                throw new FileLoadException("Unable to load default level");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                stream.Write(defaultLevel.bytes, 0, defaultLevel.bytes.Length);
            }
            level.Load(path);
        }
        // Level is hooked last, so Level changes raised during loading do not reach LevelUp and
        // grant no award.
        Subscribe("Level", ((string s, object o) => LevelUp((int)o)));
    }

    /// <summary>
    /// Writes the threshold before the resources, and Load reads them back in that same order.
    /// </summary>
    public void Save(BinaryWriter w)
    {
        w.Write(nextLevelHappiness);
        w.Write(playerResource);
    }
    public void Load(BinaryReader r)
    {
        nextLevelHappiness = r.ReadInt32();
        ResourceCollection res = r.ReadResourceCollection();
        // Level goes in quietly first, so that the Happiness handler fills the bar for the loaded
        // level.
        playerResource.SneakModify(Resource.Type.Level, res[Resource.Type.Level]);
        // Each assignment goes through the notifying indexer, so subscribers hear every loaded
        // value.
        foreach (Resource rs in res)
        {
            playerResource[rs.ResourceType] = rs.Value;
        }
    }

    //------------------MONEY-----------------
    public bool RequestMoney(ResourceCollection count)
    {
        // Spends only when every nonzero amount in count is covered; otherwise nothing is taken
        // and the shortage message is shown.
        if (playerResource.Includes(count))
        {
            playerResource.Subtract(count);
            
            return true;
        }
        gui.ShowNotEnough();
        return false;   

    }


    /// <summary>
    /// Checks without spending; pass check as false to skip the shortage message.
    /// </summary>
    public bool EnoughMoney(ResourceCollection count, bool check = true)
    {
        if (playerResource.Includes(count))
            return true;
        if(check)
            gui.ShowNotEnough();
        return false;
    }

    public void AddMoney(ResourceCollection count)
    {
        playerResource.Add(count);
    }

    //-------------------EVENTS------------------------

    public void Subscribe(string s, OnPropertyChangedActionType action)
    {
        // Enum.Parse throws for names that are not Resource.Type values, and the catch sends those
        // names to a float event instead; for example, "Happiness" gets an int event and
        // "Relation" gets a float one.
        try
        {
            Resource.Type res = (Resource.Type)System.Enum.Parse(typeof(Resource.Type), s);
            if (onResourceChangedEvents == null)
                onResourceChangedEvents = new Dictionary<Resource.Type, CountChangedEvent>();
            if (!onResourceChangedEvents.ContainsKey(res))
                onResourceChangedEvents.Add(res, new CountChangedEvent());
            // All subscribers to one type share one event, and each listener passes the original
            // name back along with the value.
            onResourceChangedEvents[res].AddListener((int i) => action(s, i));
        }catch(System.Exception)
        {
            customFloatEvents.Add(s, new FloatChangedEvent());
            customFloatEvents[s].AddListener((float f) => action(s, f));
        }
    }

    private void onResourceChanged(Resource.Type res, int count)
    {        
        // Types that nobody subscribed to are ignored.
        if(onResourceChangedEvents.ContainsKey(res) )
            onResourceChangedEvents[res].Invoke(count);
    }

    private void HappinessChanged(string s, int happiness)
    {
        // With factor 2, a threshold of 200 and level 1, the previous threshold is 100, so
        // happiness 150 reports (150-100)/(200-100) = 0.5. At level 0 the previous threshold is
        // taken as 0. A "Relation" subscriber must already exist, because the dictionary lookup
        // throws for a missing key.
        float lastLevelHappiness = 0;
        if (playerResource[Resource.Type.Level] != 0)
            lastLevelHappiness = nextLevelHappiness/ StaticGameSettings.NextLevelHappiness;
        customFloatEvents["Relation"].Invoke((happiness - lastLevelHappiness) / (nextLevelHappiness - lastLevelHappiness));
        // Each pass raises the threshold and the level, which fires LevelUp. With threshold 200,
        // factor 2 and happiness 450, the first pass sets 400 and the re-entered call sets 800 and
        // reports 0.125. Because the field is shared, the outer loop then sees 450 < 800 and
        // stops.
        while (happiness >= nextLevelHappiness)
        {
            nextLevelHappiness = (int)(StaticGameSettings.NextLevelHappiness * nextLevelHappiness);
            playerResource[Resource.Type.Level]++;
            // Setting Happiness re-enters this handler through its own subscription, which shows
            // the progress towards the new threshold.
            playerResource[Resource.Type.Happiness] = happiness;
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Runs on each Level change with the new level, granting that level's award and showing the
    /// level board.
    /// </summary>
    private void LevelUp(int value)
    {
        AddMoney(StaticGameSettings.LevelAward(value));
        gui.ShowLevelBoard(value);
    }

    /// <summary>
    /// Maps button indices 0 to 3 onto exchange schemes and ignores any other index; the gain is
    /// added only if the cost could be paid.
    /// </summary>
    public void Exchange(int i)
    {
        StaticGameSettings.ExchangeScheme e;
        switch(i)
        {
            case 0: e = StaticGameSettings.ExchangeScheme.GoldToMoney0; break;
            case 1: e = StaticGameSettings.ExchangeScheme.GoldToMoney1; break;
            case 2: e = StaticGameSettings.ExchangeScheme.GoldToMoney2; break;
            case 3: e = StaticGameSettings.ExchangeScheme.GoldToMoney3; break;

            default: return;
        }
        if(RequestMoney(StaticGameSettings.ExchangeCost(e)))
            AddMoney(StaticGameSettings.ExchangeGain(e));
    }
    public void Exchange(StaticGameSettings.ExchangeScheme s)
    {
        if(RequestMoney(StaticGameSettings.ExchangeCost(s)))        
            AddMoney(StaticGameSettings.ExchangeGain(s));
        
    }

    /// <summary>
    /// The reward is granted only if the ad plays to the end; if no ad is ready, nothing happens.
    /// </summary>
    public void RewardGold()
    {
        ShowRewardedAd(() => AddMoney(StaticGameSettings.GoldReward));
        
    }
    public void RewardMoney()
    {
        ShowRewardedAd(() => AddMoney(StaticGameSettings.MoneyReward));
    }

    public void ShowAd()
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady(AdsZone))
        {
            UnityEngine.Advertisements.Advertisement.Show(AdsZone);
        }
        

    }

    public void ShowRewardedAd(UnityAction action)
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady(RewardedAdsZone))
        {
            // The callback carries the reward action so that HandleShowResult can run it after
            // playback.
            var options = new ShowOptions { resultCallback = (r)=>HandleShowResult(r, action) };
            Advertisement.Show(RewardedAdsZone, options);
        }

    }

    /// <summary>
    /// Only a finished ad runs the reward; skipped and failed ads are only logged.
    /// </summary>
    void HandleShowResult(ShowResult result, UnityAction action)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                action();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void GoMenu()
    {
        // Saves the level to the same file Start loads, then leaves for scene 0.
        string path = Application.persistentDataPath + "/save.dat";
        self.level.Save(path);
        SceneManager.LoadScene(0);
    }
    public void GoLevel()
    {
        SceneManager.LoadScene(1);
    }

    public void Quit()
    {
        Application.Quit();
    }

    SubscribableProperty soundsOn;
    /// <summary>
    /// Created on first access through CreateAndGet and cached in the field.
    /// </summary>
    public SubscribableProperty SoundsOn { get { return soundsOn = SubscribableProperty.CreateAndGet(soundsOn); } }
    public bool SoundsEnabled
    {
        get
        {
            // Stored in PlayerPrefs under "Sound" as 1 or 0; sound counts as on when nothing is
            // stored yet.
            return PlayerPrefs.GetInt("Sound",1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Sound",value?1:0);
            // Subscribers of SoundsOn hear "Enabled" with the new bool.
            SoundsOn.NotifyPropertyChanged("Enabled", value);
        }
    }

    public void ShowAd(float probability)
    {
        // Random.value lies between 0 and 1, so a probability of 0.3 shows an ad on roughly 30% of
        // calls.
        if (UnityEngine.Random.value < probability)
            ShowAd();
    }

    public void ResetGame()
    {
        string path = Application.persistentDataPath + "/save.dat";
        // With the save gone, the next Start copies the default level again.
        File.Delete(path);
    }

    
}
