using UnityEngine;
using System.Collections;

/// <summary>
/// The chain rules. CMGameManager hands over each tile touched while the mouse is held, and the
/// release. A chain of three or more tiles of one id explodes and counts as a move.
/// </summary>
public class SelectManager : MonoBehaviour {

	public static SelectManager instance;

	// Seconds between the explosions along the chain.
	private static float EXPLODE_STEP = 0.1f;

	private ArrayList selected = new ArrayList();

	void Awake(){
		instance = this;
	}

	private float TickPitch(){
		return 1.0f + selected.Count * 0.1f;
	}

	public void Select(GameObject obj){
		CMGameObject item = obj.GetComponent<CMGameObject>();
		if(!item.isSelectable)
			return;

		if(selected.Count == 0){
			if(CMGameManager.instance.tutorialMode){
				CMGameManager.instance.TutorialSelect();
			}
			AddToChain(item);
			return;
		}

		CMGameObject last = (CMGameObject)selected[selected.Count - 1];
		if(selected.Count > 1 && item == (CMGameObject)selected[selected.Count - 2]){
			// Going back onto the tile before the last takes the last one off.
			selected.RemoveAt(selected.Count - 1);
			last.Unselect2(TickPitch());
		}else if(!selected.Contains(item) && item.id == last.id && AreNeighbours(last, item)){
			AddToChain(item);
		}
	}

	private void AddToChain(CMGameObject item){
		selected.Add(item);
		if(item.IsSpecialItem()){
			item.MoveHover(item.hover);
		}
		item.SendMessage("Select", TickPitch());
	}

	/// <summary>
	/// Neighbours in eight directions, by their cells in the board table.
	/// </summary>
	private bool AreNeighbours(CMGameObject a, CMGameObject b){
		CMGameManager manager = CMGameManager.instance;
		int rowA = -1, colA = -1, rowB = -1, colB = -1;
		for (int i = 0; i < manager.numberOfRows; i++) {
			for (int j = 0; j < manager.numberOfColumns; j++) {
				if(manager.gameTable[i][j] == a){
					rowA = i; colA = j;
				}else if(manager.gameTable[i][j] == b){
					rowB = i; colB = j;
				}
			}
		}
		if(rowA < 0 || rowB < 0)
			return false;
		return Mathf.Abs(rowA - rowB) <= 1 && Mathf.Abs(colA - colB) <= 1;
	}

	public void TouchRelease(){
		CMGameManager manager = CMGameManager.instance;
		if(selected.Count == 0)
			return;

		bool tutorialMiss = manager.tutorialMode && selected.Count != manager.TutorialNumberOfRequiredBirds();
		if(selected.Count < 3 || tutorialMiss){
			foreach(CMGameObject item in selected){
				item.Unselect();
			}
			selected.Clear();
			if(manager.tutorialMode){
				manager.TutorialUnselect();
			}
			return;
		}

		manager.gameBusy = true;
		// A long chain keeps its last tile as a special one instead of exploding it.
		CMGameObject kept = null;
		if(selected.Count >= manager.specialItemHavingBoundry){
			kept = (CMGameObject)selected[selected.Count - 1];
		}
		for (int i = 0; i < selected.Count; i++) {
			CMGameObject item = (CMGameObject)selected[i];
			if(item == kept){
				item.Unselect();
				item.SetSpecialItem(Random.Range(0, 2) == 0 ? CMGameObject.VERTICAL : CMGameObject.HORIZONTAL);
				continue;
			}
			item.Explode(i * EXPLODE_STEP);
			if(item.IsSpecialItem()){
				item.ExplodeRowOrCol(item.specialType);
			}
		}
		// Row and column explosions are delayed by 0.04 s a cell; the fall waits for the last one.
		float rowOrColTime = Mathf.Max(manager.numberOfRows, manager.numberOfColumns) * 0.04f;
		Invoke("ExplosionsDone", Mathf.Max(selected.Count * EXPLODE_STEP, rowOrColTime) + 0.1f);
		selected.Clear();
	}

	private void ExplosionsDone(){
		CMGameManager manager = CMGameManager.instance;
		manager.FallObjectsNew();
		if(manager.tutorialMode){
			manager.TutorialExplode();
		}
		manager.gameBusy = false;
		manager.MovementMade();
	}
}
