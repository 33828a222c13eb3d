/*
 * Drives the building screen's UI. It spawns timer and ready popups over world positions and opens
 * building lists and info boards. It also switches between the action toolbar, the build bar and
 * the confirm bar as a building is selected, placed, moved or cancelled. The selected
 * BuildingInstance is held in one private field that the toolbar actions share. Placement, moving
 * and removal are not done here: the controller only raises change notifications, and whatever
 * listens does the work. A build or move shows the confirm bar, and the Commited setter, which
 * BreakBuild calls, hides it and restores the build bar.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Events.Properties;
using UnityEngine.UI;

public partial class GUIController : MonoBehaviour
{
    public SoundProvider soundProvider;
    public GameObject timerBoard;
    public GUIPopup readyPopup;
    public GUIPopup selectArrow;
    public GameObject infoBoard;
    public GameObject buildInfoBoard;
    public GUIBuildingsList list;
    public GameObject buildinglist;
    public GameObject toolbar;
    public GameObject confirmbar;
    public GameObject boostConfirm;
    public GameObject buildbar;
    public GameObject notEnoughBoard;
    public Camera activeCamera;
    public GUILevelUpBoard levelUpBoard;

    /// <summary>
    /// Building the toolbar actions operate on, set by SelectBuilding and by Boost; ShowInfo,
    /// BoostUpgrade, MoveBuilding and Upgrade all return early while it is null.
    /// </summary>
    private BuildingInstance selectedInstance;

    //grey out
    public Image toolbarButtonDestroy;
    public Image toolbarButtonBoost;
    public Image toolbarButtonInfo;
    public Image toolbarButtonMove;
    public Image toolbarButtonUpgrade;

    [SerializeField] private SubscribableProperty lastTapPosition;
    [SerializeField] private SubscribableProperty commit;
    [SerializeField] private SubscribableProperty selectedBuilding;
    [SerializeField] private SubscribableProperty stopBuild;
    [SerializeField] private SubscribableProperty removeBuilding;
    [SerializeField] private SubscribableProperty moveBuilding;

    /// <summary>
    /// Clones the timer template under the template's own parent so it sits in the same canvas,
    /// then passes the remaining fraction of the run. Example: time 60 and currentTime 15 give 1 -
    /// 15/60 = 0.75, which GUITimer turns into a countdown. Returns null and shows nothing when the
    /// template or camera is unset.
    /// </summary>
    public GameObject ShowTimer(Vector3 position, float time, float currentTime)
    {
        if (timerBoard == null || activeCamera == null) return null;

        var go = Instantiate(timerBoard);
        go.transform.SetParent(timerBoard.transform.parent);
        go.GetComponent<GUITimer>().Show(activeCamera, position, time, 1.0f - currentTime / time);
        return go;
    }

    /// <summary>
    /// Clones the ready popup beside its template; the clone is shown with the default delete flag,
    /// so it destroys itself when later disabled while the template stays.
    /// </summary>
    public GameObject ShowReadyPopup(Vector3 position)
    {
        if (readyPopup == null || activeCamera == null) return null;

        var go = Instantiate(readyPopup.gameObject);
        go.transform.SetParent(readyPopup.transform.parent);
        go.GetComponent<GUIPopup>().Show(activeCamera, position);
        return go;
    }

    /// <summary>
    /// Maps a list tab index to building types: 0 and any unknown index show Market, 1 calls Show
    /// for Office and then for Industrial, 2 shows Decoration and 3 shows House.
    /// </summary>
    public void ShowBuildingList(int i)
    {
        switch (i)
        {
            default:
            case 0:
                list.Show(Building.Type.Market);
                break;
            case 1:
                list.Show(Building.Type.Office);
                list.Show(Building.Type.Industrial);
                break;
            case 2:
                list.Show(Building.Type.Decoration);
                break;
            case 3:
                list.Show(Building.Type.House);
                break;
        }
    }

    /// <summary>
    /// Shifts the camera so the given ground point lands where the view-centre ray meets the y = 0
    /// plane. Example: the centre ray hits (10, 0, 5) and the target is (4, 0, 2), so the camera
    /// moves by (-6, 0, -3). If the camera has a SmoothMove, the shift is animated instead of
    /// applied at once.
    /// </summary>
    public void CenterView(Vector3 position)
    {
        var plane = new Plane(Vector3.up, Vector3.zero);
        Ray ray = activeCamera.ScreenPointToRay(activeCamera.pixelRect.center);
        float f = 0;
        plane.Raycast(ray, out f);

        var smooth = activeCamera.GetComponent<SmoothMove>();
        if (smooth == null)
            activeCamera.transform.position += position - ray.GetPoint(f);
        else
            smooth.MoveSmoothRelative(position - ray.GetPoint(f));
    }


    /// <summary>
    /// Assigning a building shows the toolbar and pins the arrow at the building's position plus
    /// its shift; assigning null hides both. The arrow is shown with delete false, so disabling it
    /// later keeps the object for reuse instead of destroying it.
    /// </summary>
    public BuildingInstance SelectBuilding
    {
        set
        {
            selectedInstance = value;
            if (value != null)
            {
                ShowToolbar(value);
                selectArrow.gameObject.SetActive(true);
                selectArrow.Show(activeCamera, selectedInstance.transform.position + selectedInstance.shift, false);
            }
            else
            {
                HideToolbar();
                selectArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles the button images from the building's flags: destroy, info and move start visible,
    /// boost is hidden in both branches, and upgrade shows only when AllowActions is true.
    /// AllowInfo then overrides the info setting.
    /// </summary>
    public void ShowToolbar(BuildingInstance i)
    {
        if (i.AllowActions)
        {
            toolbarButtonDestroy.enabled = true;
            toolbarButtonBoost.enabled = false;
            toolbarButtonInfo.enabled = true;
            toolbarButtonMove.enabled = true;
            toolbarButtonUpgrade.enabled = true;
        }
        else
        {
            toolbarButtonDestroy.enabled = true;
            toolbarButtonBoost.enabled = false;
            toolbarButtonInfo.enabled = true;
            toolbarButtonMove.enabled = true;
            toolbarButtonUpgrade.enabled = false;
        }

        if (!i.AllowInfo)
        {
            toolbarButtonInfo.enabled = false;
        }
        else
        {
            toolbarButtonInfo.enabled = true;
        }

        toolbar.SetActive(true);
    }

    void HideToolbar()
    {
        toolbar.SetActive(false);
    }

    void ShowConfirm()
    {
        confirmbar.SetActive(true);
    }

    void HideConfirm()
    {
        confirmbar.SetActive(false);
    }

    /// <summary>
    /// Opens the boost confirmation and remembers b, so a later BoostUpgrade acts on it.
    /// </summary>
    public void Boost(BuildingInstance b)
    {
        boostConfirm.SetActive(true);
        selectedInstance = b;
    }

    /// <summary>
    /// Projects the point where the press started, not where the pointer is now, onto the y = 0
    /// plane and publishes it as LastTapPosition, then plays sound 6. Events that are not pointer
    /// events are ignored.
    /// </summary>
    public void ScreenClick(BaseEventData data)
    {
        var pointer = data as PointerEventData;
        if (pointer != null)
        {
            var plane = new Plane(Vector3.up, Vector3.zero);
            Ray ray = activeCamera.ScreenPointToRay(pointer.pressPosition);
            float f = 0;
            plane.Raycast(ray, out f);

            LastTapPosition.NotifyPropertyChanged("LastTapPosition", ray.GetPoint(f));

            soundProvider.PlaySound(6);
        }
    }

    /// <summary>
    /// Opens the info board for a template and wires its commit button to start building that
    /// template and close the board. Does nothing when no board is set.
    /// </summary>
    public void ShowBuildInfo(Building template)
    {
        if (buildInfoBoard != null)
        {
            buildInfoBoard.GetComponent<GUIInfo>().Show(template, () =>
            {
                BeginBuild(template);
                buildInfoBoard.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Does nothing if the template cannot be built. Otherwise it centres the view on the world
    /// origin, publishes the template through SelectedBuilding, hides the lists, toolbar and arrow,
    /// and shows the confirm bar.
    /// </summary>
    public void BeginBuild(Building template)
    {
        if (!template.CanBuild())
            return;

        CenterView(Vector3.zero);

        SelectedBuilding.NotifyPropertyChanged("Value", template);

        buildinglist.SetActive(false);
        list.gameObject.SetActive(false);
        buildbar.SetActive(false);
        HideToolbar();
        ShowConfirm();
        selectArrow.gameObject.SetActive(false);
    }


    /// <summary>
    /// Shows the selected building's info on the info board; it is skipped when nothing is selected
    /// or no board is set.
    /// </summary>
    public void ShowInfo()
    {
        if (selectedInstance == null) return;
        if (infoBoard != null)
        {
            infoBoard.GetComponent<GUIInfo>().Show(selectedInstance.info);
        }
    }


    /// <summary>
    /// Write-only trigger: any assigned value, even false, raises CommitBuild with true.
    /// </summary>
    public bool CommitBuild
    {
        set { Commit.NotifyPropertyChanged("CommitBuild", true); }
    }

    /// <summary>
    /// Raises StopBuild, then the Commited assignment hides the confirm bar and brings back the
    /// build bar; that setter ignores the null.
    /// </summary>
    public void BreakBuild()
    {
        StopBuild.NotifyPropertyChanged("StopBuild", true);
        Commited = null;
    }

    /// <summary>
    /// Starts placing the library entry named Road; First throws if no entry has that name. The
    /// arrow is hidden here again because BeginBuild returns before hiding it when the road cannot
    /// be built.
    /// </summary>
    public void BuildRoad()
    {
        BeginBuild(GameController.self.library.list.First(x => x.data.buildingName == "Road"));
        selectArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as BuildRoad for the entry named RoadV.
    /// </summary>
    public void BuildRoadV()
    {
        BeginBuild(GameController.self.library.list.First(x => x.data.buildingName == "RoadV"));
        selectArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as BuildRoad for the entry named RoadH.
    /// </summary>
    public void BuildRoadH()
    {
        BeginBuild(GameController.self.library.list.First(x => x.data.buildingName == "RoadH"));
        selectArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only raises the removal signal; the selection is left as it is.
    /// </summary>
    public void RemoveBuilding()
    {
        SignalRemoveBuilding.NotifyPropertyChanged("RemoveBuilding", true);
    }

    /// <summary>
    /// Boosts whichever building Boost or SelectBuilding last stored, then plays sound 0.
    /// </summary>
    public void BoostUpgrade()
    {
        if (selectedInstance == null) return;
        selectedInstance.BoostUpgrade();
        soundProvider.PlaySound(0);
    }

    /// <summary>
    /// Works only when the selection allows moving. It raises the move signal, centres the view on
    /// the building and switches to the confirm bar, with the same UI steps as BeginBuild.
    /// </summary>
    public void MoveBuilding()
    {
        if (selectedInstance == null || !selectedInstance.AllowMove) return;

        SignalMoveBuilding.NotifyPropertyChanged("MoveBuilding", true);

        CenterView(selectedInstance.transform.position);

        buildinglist.SetActive(false);
        list.gameObject.SetActive(false);
        buildbar.SetActive(false);
        HideToolbar();
        ShowConfirm();

        selectArrow.gameObject.SetActive(false);
    }

    public void Upgrade()
    {
        if (selectedInstance == null)
            return;
        selectedInstance.ClickUpgrade();
    }

    public void ExchangeDeal(int i)
    {
        GameController.self.Exchange(i);
    }

    public void ShowGoldReward()
    {
        GameController.self.RewardGold();
    }

    public void ShowMoneyReward()
    {
        GameController.self.RewardMoney();
    }

    public void ShowLevelBoard(int l)
    {
        levelUpBoard.Init(l);
    }

    public void ShowNotEnough()
    {
        notEnoughBoard.SetActive(true);
    }

    /// <summary>
    /// Write-only: any assignment, null included, hides the confirm bar and shows the build bar
    /// again.
    /// </summary>
    public BuildingInstance Commited { set { HideConfirm(); buildbar.SetActive(true); } }
}
