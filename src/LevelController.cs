/*
 * Keeps a grid of placed buildings, maps world points to integer cells and runs a
 * Select/Build/Move state machine for placing, moving and removing them. Setter-only properties
 * act as input slots. The building being worked on is held in target. Road pieces are swapped
 * between vertical, horizontal and plain models as roads come and go, and Save and Load round-trip
 * the GameController state plus each distinct building.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Events.Properties;

public partial class LevelController : MonoBehaviour {
    /// <summary>
    /// Gives the world units per cell. Find divides by it, and moveTarget and Emplace multiply by
    /// it, so it must be non-zero.
    /// </summary>
    public float grid_size;
    public GameObject buildingTemplate;
    public BuildingMaker library;
    /// <summary>
    /// Holds one key per occupied cell, so a building whose mask covers four cells appears under
    /// four keys with the same instance.
    /// </summary>
    protected Dictionary<GridCell, BuildingInstance> cells = new Dictionary<GridCell, BuildingInstance>();
	/// <summary>
	/// Holds RoadV, RoadH and Road in that order, so each index equals a GetCorrectState result,
	/// with -1 mapped to 2.
	/// </summary>
	private Building[] roads;
    public enum Mode {
        Move,
        Select,
        Build
    }
    
    [SerializeField]
    SubscribableProperty selectedBuilding;

    public BuildingInstance SelectedBuildingType {
        set {
            SelectedBuilding.NotifyPropertyChanged("SelectedBuilding", value);
        }
    }
    
    /// <summary>
    /// Returns null for an empty cell or one outside -9..9, even if a building is recorded there.
    /// </summary>
    private BuildingInstance Tap(Vector3 point) {
        GridCell xy = Find(point);
        if (cells.ContainsKey(xy) && InBounds(xy))
            return cells[xy];

        return null;
    }
    /// <summary>
    /// The playable area is 19 by 19 cells, from -9 to 9 on both axes.
    /// </summary>
    public bool InBounds(GridCell cell) { return (cell.X >= -9 && cell.X <= 9 && cell.Y >= -9 && cell.Y <= 9); }
    /// <summary>
    /// Rounds to the nearest cell. With grid_size 2, point (3.1, y, -4.9) gives 1.55 and -2.45, so
    /// cell (2, -2). World z becomes the cell Y.
    /// </summary>
    private GridCell Find(Vector3 point) {
        int x = (int)Mathf.Round(point.x / grid_size);
        int y = (int)Mathf.Round(point.z / grid_size);
        return new GridCell(x, y);
    }
	
	/// <summary>
	/// First throws if the library has no building with one of these names.
	/// </summary>
	private void InitRoads(){
		roads = new Building[3];
		roads[0] = GameController.self.library.list.First(x => x.data.buildingName == "RoadV");
		roads[1] = GameController.self.library.list.First(x => x.data.buildingName == "RoadH");
		roads[2] = GameController.self.library.list.First(x => x.data.buildingName == "Road");
	}
	/// <summary>
	/// Returns 2 when neighbouring roads touch both axes, 0 when only vertical, 1 when only
	/// horizontal and -1 when none touch. Callers turn -1 into 2, so an isolated road uses the
	/// plain Road piece.
	/// </summary>
	private int GetCorrectState(BuildingInstance roadi){
		if(roads == null){
			InitRoads();	
		}
		GridCell xy = roadi.position;
		GridCell xyt = new GridCell(xy.X, xy.Y +1);
		GridCell xyb = new GridCell(xy.X, xy.Y -1);
		GridCell xyr = new GridCell(xy.X + 1, xy.Y);
		GridCell xyl = new GridCell(xy.X -1, xy.Y);
		BuildingInstance bi;
		bool vertical = false;
		bool horizontal = false;
		int state = -1;
		if(cells.TryGetValue(xyt, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					vertical = true;	
				}	
			}
		}
		if(cells.TryGetValue(xyb, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					vertical = true;	
				}	
			}
		}
		if(cells.TryGetValue(xyr, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					horizontal = true;	
				}	
			}
		}
		if(cells.TryGetValue(xyl, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					horizontal = true;	
				}	
			}
		}
		if(vertical){
			if(horizontal){
				state = 2;	
			}else{
				state = 0;	
			}
		}else{
			if(horizontal){
				state = 1;		
			}else{
				state = -1;	
			}
		}
		return state;
	}
	/// <summary>
	/// Runs after the target's cells are registered, so each neighbour's GetCorrectState already
	/// sees the new road. Road neighbours are re-modelled first, then the target. For example, a
	/// road placed below a lone road turns both into RoadV. Does nothing unless the current target
	/// is a road.
	/// </summary>
	private void BuildRoad(GridCell xy){
		if(targetInstance.info.data.buildingType != Building.Type.Road){
			return;	
		}
		if(roads==null){
			InitRoads();	
		}
		GridCell xyt = new GridCell(xy.X, xy.Y +1);
		GridCell xyb = new GridCell(xy.X, xy.Y -1);
		GridCell xyr = new GridCell(xy.X + 1, xy.Y);
		GridCell xyl = new GridCell(xy.X -1, xy.Y);
		BuildingInstance bi;
		if(cells.TryGetValue(xyt, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyb, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyr, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyl, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		int targettype = GetCorrectState(targetInstance);
		if(targettype == -1){
			targettype = 2;	
		}
		ReplaceBuilding(targetInstance, roads[targettype]);
	}
	/// <summary>
	/// Runs after the removed road's cells have left cells, so neighbours recompute without it. A
	/// neighbour left with no roads falls back to the plain Road piece.
	/// </summary>
	private void RemoveRoad(GridCell xy){
		if(targetInstance.info.data.buildingType != Building.Type.Road){
			return;	
		}
		if(roads==null){
			InitRoads();	
		}
		GridCell xyt = new GridCell(xy.X, xy.Y +1);
		GridCell xyb = new GridCell(xy.X, xy.Y -1);
		GridCell xyr = new GridCell(xy.X + 1, xy.Y);
		GridCell xyl = new GridCell(xy.X -1, xy.Y);
		BuildingInstance bi;
		if(cells.TryGetValue(xyt, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyb, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyr, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
		if(cells.TryGetValue(xyl, out bi)){
			if(bi!=null){
				if(bi.info.data.buildingType == Building.Type.Road){
					int type = GetCorrectState(bi);
					if(type == -1){
						type = 2;	
					}
					ReplaceBuilding(bi, roads[type]);
				}	
			}
		}
	}
	/// <summary>
	/// Re-initialises info from b, then destroys all existing children and parents a fresh copy of
	/// the new model at zero local position and rotation.
	/// </summary>
	private void ReplaceBuilding(BuildingInstance bi, Building b){
		bi.info.Init(b);
		foreach(Transform t in bi.transform){
			Destroy(t.gameObject);	
		}
		GameObject g= Instantiate(bi.info.model);
		g.transform.SetParent(bi.gameObject.transform);
		g.transform.localPosition = Vector3.zero;
		g.transform.localRotation = Quaternion.identity;
		bi.gameObject.SetActive(true);
	}
	
    /// <summary>
    /// Looked up from target on every access, so it needs target set and carrying a
    /// BuildingInstance.
    /// </summary>
    private BuildingInstance targetInstance
    {
        get { return target.GetComponent<BuildingInstance>(); }
    }

    /// <summary>
    /// Entering Move stores the current cell in prepos, and StopBuild returns the building there on
    /// cancel.
    /// </summary>
    public void GoState(Mode m)
    {
        mode = m;
        if (m == Mode.Move) {
            prepos = targetInstance.position;
        }
    }

    // Use this for initialization
    void Start ()
    {
        GoState(Mode.Select);
    }

    /// <summary>
    /// Any assigned value triggers the action. For Stop and the Slot properties the value itself is
    /// ignored.
    /// </summary>
    public Vector3 ClickPosition
    {
        set { Click(value); }
    }

    public bool Commited
    {
        // Runs Commit and, only on success, publishes the target's instance, or null when target
        // is unset.
        set {
            if (Commit()) {
                CommitSuccesfull.NotifyPropertyChanged("Value", target ? targetInstance : null);
            }
        }
    }
    [SerializeField]
    SubscribableProperty commitSuccesfull;

    public Building BeginBuild
    {
        set { PickBuilding(value); }
    }

    public bool Stop
    {
        set { StopBuild(); }
    }

    public bool SlotRemoveBuilding
    {
        set
        {
            if (target != null) RemoveBuilding();
        }
    }

    public bool SlotMoveBuilding
    {
        set
        {
            // Order matters. RemoveReference frees the cells so the building does not block its
            // own new spot, and GoState then records the still-unchanged position as prepos.
            targetInstance.MoveBegin();
            RemoveReference();
            GoState(Mode.Move);
        }
    }

    public void Click(Vector3 position) {
        GridCell xy = Find(position);

        switch (mode) {
        case Mode.Move:
            if (InBounds(xy))
                moveTarget(xy);
            break;
        case Mode.Select:
            Select(xy);
            break;
        case Mode.Build:
            if (InBounds(xy))
                moveTarget(xy);
            break;
        }
    }

    /// <summary>
    /// Build commits only when Test passes and ClickUpgrade returns true, while Move needs only
    /// Test. Select does nothing and returns true.
    /// </summary>
    public bool Commit()
    {
        switch (mode)
        {
            case Mode.Build:
                if (Test()) {
                    if (targetInstance.ClickUpgrade())
                    {
                        Place();
                        GoState(Mode.Select);
                        return true;
                    } else
                    {
                        return false;
                    }
                }
                return false;
            case Mode.Move:
                if (Test())
                {
                    Place();
                    targetInstance.MoveEnd();
                    GoState(Mode.Select);
                    return true;
                }
                return false;
        }

        return true;
    }

    /// <summary>
    /// Creates the preview instance and enters Build, where clicks move it until Commit or Stop.
    /// </summary>
    private void PickBuilding(Building b)
    {
        initializeTarget(new GridCell(0, 0), b);
        GoState(Mode.Build);
    }

    GameObject target;
    GridCell prepos;
    Mode mode;

    void Select(GridCell xy) {
        // Clicking an empty or null cell clears the published selection but leaves target as it
        // was.
        if (!cells.ContainsKey(xy))
        {
            SelectedBuildingType = null;
            return;

        }
        BuildingInstance i = cells[xy];
        if (i == null)
        {
            SelectedBuildingType = null;
            return;
        }
        target = i.gameObject;
        SelectedBuildingType = i;
        targetInstance.Click();
    }

    /// <summary>
    /// Builds the preview as a template copy under this controller with the type's model as a
    /// child, then tests it so its highlight is right at once.
    /// </summary>
    void initializeTarget(GridCell xy, Building type)
    {
        target = Instantiate(buildingTemplate); 
        target.transform.SetParent(transform);
        GameObject mod = Instantiate(type.model);
        mod.transform.SetParent(target.transform);
        target.GetComponent<BuildingInstance>().Init(type);
        target.SetActive(true);
        Test();
    }

    BuildingInstance create()
    {
        // Deactivating the template makes the copy start inactive until postCreate, after Load has
        // filled it in; the template is then reactivated.
        buildingTemplate.SetActive(false);
        GameObject target = Instantiate(buildingTemplate);
        buildingTemplate.SetActive(true);
        target.transform.SetParent(transform);

        return target.GetComponent<BuildingInstance>();
    }
    /// <summary>
    /// Adds the loaded building's model, registers its cells and roads through Emplace, then
    /// activates it.
    /// </summary>
    void postCreate(BuildingInstance inst)
    {
        GameObject mod = Instantiate(inst.info.model);
        mod.transform.SetParent(inst.gameObject.transform);

        Emplace(inst);
        inst.gameObject.SetActive(true);
    }

    void moveTarget(GridCell xy) {
        // Converts cell to world, so cell (2, -3) with grid_size 2 lands at (4, 0, -6).
        target.transform.position = new Vector3(xy.X, 0, xy.Y) * grid_size;
        targetInstance.position = xy;
        Test();
    }

    /// <summary>
    /// Registers targetInstance under every mask cell, and Dictionary.Add throws if one is already
    /// taken. Roads are refreshed afterwards because they read cells.
    /// </summary>
    void Place() {
        targetInstance.info.data.mask.ForEach(
            targetInstance.position.X, targetInstance.position.Y,
            Build
        );
		BuildRoad(targetInstance.position);
    }

    void Emplace(BuildingInstance instance) {
        instance.transform.position = new Vector3(instance.position.X, 0, instance.position.Y) * grid_size;
        instance.info.data.mask.ForEach(
            instance.position.X, instance.position.Y,
            (int x, int y) => Build(x,y, instance)
        );
        // BuildRoad works on targetInstance, so target is switched here; after Load it is the last
        // building read.
        target = instance.gameObject;
		BuildRoad(targetInstance.position);
    }

    void StopBuild() {
        // Cancelling a build destroys the preview; cancelling a move returns the building to
        // prepos and registers it there again.
        if (mode == Mode.Build) {
            Destroy(target);
            target = null;
        }
        if (mode == Mode.Move) {
            moveTarget(prepos);
            Place();
            targetInstance.MoveEnd();
        }
        GoState(Mode.Select);
    }

    bool Test() {
        // The mask's result decides placement and turns the building's BrightBuilding, if any,
        // green when true.
        bool result = targetInstance.info.data.mask.Test(
            targetInstance.position.X, targetInstance.position.Y,
            Test
        );
        BrightBuilding bb = target.GetComponent<BrightBuilding>();
        if (bb)
            bb.Green = result;
        return result;
    }

    void RemoveReference() {
        targetInstance.info.data.mask.ForEach(
            targetInstance.position.X, targetInstance.position.Y,
            Remove
        );
		RemoveRoad(targetInstance.position);
    }

    void RemoveBuilding() {
        RemoveReference();
        Destroy(targetInstance.gameObject);
        SelectedBuildingType = null;
    }

    void Remove(int x, int y) {
        cells.Remove(new GridCell(x, y));
    }

    void Build(int x, int y) {
        cells.Add(new GridCell(x, y), targetInstance);
    }

    void Build(int x, int y, BuildingInstance i)
    {
        cells.Add(new GridCell(x, y), i);
    }

    bool Test(int x, int y)
    {
        if (cells.ContainsKey(new GridCell(x, y)))
            return true;

        return false;
    }

    public void Save(string filename)
    {
        // Keyed by GameObject instance ID so a building covering several cells is written once.
        Dictionary<int, BuildingInstance> buildings = new Dictionary<int, BuildingInstance>();
        foreach (BuildingInstance bi in cells.Values)
        {
            if (!buildings.ContainsKey(bi.gameObject.GetInstanceID()))
                buildings.Add(bi.gameObject.GetInstanceID(), bi);
        }

        // FileMode.Create overwrites any existing file. The layout is GameController data, an int
        // count, then each building's data.
        using (Stream stream = File.Open(filename, FileMode.Create))
        {
            if (stream == null || !stream.CanWrite)
                throw new System.Exception("Failed to write to file");

            using (BinaryWriter file = new BinaryWriter(stream))
            {
                GameController.self.Save(file);
                // The count is written before the buildings, and Load reads exactly this many. An
                // exception partway through leaves a count the file does not match, so it goes on
                // to the caller.
                file.Write(buildings.Values.Count);
                
                try
                {
                    foreach (var i in buildings.Values)
                        i.Save(file);
                } catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    throw;
                }
            }
        }
    }

    public void Load(string filename)
    {
        // Destroy is called once per cell, so a multi-cell building gets several calls before the
        // dictionary is replaced.
        foreach(var kvpair in cells)
        {
            if (kvpair.Value)
                Destroy(kvpair.Value.gameObject);
        }
        cells = new Dictionary<GridCell, BuildingInstance>();

        using (Stream stream = File.Open(filename, FileMode.Open))
        {
            if (stream == null || !stream.CanWrite)
                throw new System.Exception("Failed to write to file");

            using (BinaryReader file = new BinaryReader(stream))
            {
                GameController.self.Load(file);
                int len = file.ReadInt32();
                for (int i = 0; i < len; i++)
                {
                    BuildingInstance bi = create();
                    bi.Load(file);
                    postCreate(bi);
                }
            }
        }
    }
}
