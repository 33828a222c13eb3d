using System.IO;
using UnityEngine;

/// <summary>
/// A building on the map. Once paid for (level 1 and up) it works in cycles: a countdown board while
/// a cycle runs, then a ready popup until a tap collects the yield and starts the next cycle.
/// </summary>
public class BuildingInstance : MonoBehaviour
{
    public Building info;
    public GridCell position;
    /// <summary>
    /// Where the boards hang above the building.
    /// </summary>
    public Vector3 shift;
    public int level;

    private bool running;
    private bool ready;
    private float elapsed;
    private GameObject timer;
    private GameObject popup;

    private GUIController gui { get { return GameController.self.gui; } }

    public void Init(Building b)
    {
        info = new Building();
        info.Init(b);
    }

    public bool AllowActions { get { return level > 0 && !running; } }
    public bool AllowMove { get { return level > 0; } }
    public bool AllowInfo { get { return info.data.buildingType != Building.Type.Road; } }

    /// <summary>
    /// Upgrade coefficients are applied per level on a copy: cost from level 0, yield and time from
    /// level 1.
    /// </summary>
    private ResourceCollection Scaled(ResourceCollection c, float coefficient, int power)
    {
        ResourceCollection scaled = new ResourceCollection(c);
        scaled.Multiply(Mathf.Pow(coefficient, power));
        return scaled;
    }

    private float CycleTime
    {
        get { return info.data.baseProperties.time * Mathf.Pow(StaticGameSettings.UpdgradeTimeCoefficient, level - 1); }
    }

    /// <summary>
    /// Pays for the next level. The first level also grants what the building gives on build.
    /// </summary>
    public bool ClickUpgrade()
    {
        if (!GameController.self.RequestMoney(Scaled(info.data.baseProperties.cost, StaticGameSettings.UpdgradeCostCoefficient, level)))
            return false;
        if (level == 0)
            GameController.self.AddMoney(info.data.baseProperties.onBuild);
        level++;
        HidePopup();
        StartCycle();
        return true;
    }

    public void Click()
    {
        if (!ready)
            return;
        GameController.self.AddMoney(Scaled(info.data.baseProperties.onPress, StaticGameSettings.UpdgradeGaveCoefficient, level - 1));
        HidePopup();
        StartCycle();
    }

    public void BoostUpgrade()
    {
        if (running && GameController.self.RequestMoney(StaticGameSettings.BoostCost))
            Finish();
    }

    public void MoveBegin()
    {
        HideTimer();
        HidePopup();
    }

    /// <summary>
    /// The cycle runs on during the move; its boards come back where the building now stands.
    /// </summary>
    public void MoveEnd()
    {
        MoveBegin();
        Start();
    }

    private void StartCycle()
    {
        HideTimer();
        ready = false;
        running = CycleTime > 0;
        elapsed = 0;
        if (running)
            ShowTimer();
    }

    private void ShowTimer()
    {
        timer = gui.ShowTimer(transform.position + shift, CycleTime, elapsed);
        if (timer)
            timer.GetComponent<GUITimer>().upgrade.onClick.AddListener(() => gui.Boost(this));
    }

    private void ShowPopup()
    {
        popup = gui.ShowReadyPopup(transform.position + shift);
    }

    private void HideTimer()
    {
        if (timer)
            Destroy(timer);
    }

    private void HidePopup()
    {
        if (popup)
            Destroy(popup);
    }

    private void Finish()
    {
        running = false;
        ready = true;
        HideTimer();
        ShowPopup();
    }

    /// <summary>
    /// A loaded building shows its boards again once it is active.
    /// </summary>
    void Start()
    {
        if (running)
            ShowTimer();
        if (ready)
            ShowPopup();
    }

    void Update()
    {
        if (!running)
            return;
        elapsed += Time.deltaTime;
        if (elapsed >= CycleTime)
            Finish();
    }

    void OnDestroy()
    {
        HideTimer();
        HidePopup();
    }

    public void Save(BinaryWriter w)
    {
        w.Write(info.data.buildingName);
        w.Write(position.X);
        w.Write(position.Y);
        w.Write(level);
        w.Write(running);
        w.Write(elapsed);
        w.Write(ready);
    }

    public void Load(BinaryReader r)
    {
        Init(GameController.self.library[r.ReadString()]);
        int x = r.ReadInt32();
        position = new GridCell(x, r.ReadInt32());
        level = r.ReadInt32();
        running = r.ReadBoolean();
        elapsed = r.ReadSingle();
        ready = r.ReadBoolean();
    }
}
