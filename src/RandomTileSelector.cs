/*
 * A clickable tile preview. Awake spawns a flipper child and collects its renderers and animation.
 * Each selection shows the previous tile on materials whose names contain Old and the new tile on
 * those containing New, then plays the flip animation and a sound. A click hands this selector to
 * the manager to place its tile and then rolls a new one.
 */
using UnityEngine;

public class RandomTileSelector : MonoBehaviour {

	public SelectorManager manager;
	private MeshRenderer[] _renderers;
	
	public Animation anim;
	
	public GameObject flipperPrefab;
	
	private int _lastTileIndex, _currentTileIndex;
	
	private bool _switching;
	private bool _usingSet1;
	
	void Awake() {
		_switching = false;
		_lastTileIndex = -1;
		_currentTileIndex = -1;
		
		GameObject flipper = Instantiate(flipperPrefab) as GameObject;
		flipper.transform.parent = transform;
		flipper.transform.localPosition = Vector3.zero;
		flipper.transform.localEulerAngles = Vector3.zero;
		
		
		_renderers = flipper.GetComponentsInChildren<MeshRenderer>();
		anim = flipper.GetComponentInChildren<Animation>();
	}
	
	void OnEnable() {
		SelectRandomTile();
	}

	public void SelectRandomTile() {
		_lastTileIndex = _currentTileIndex;
		_currentTileIndex = manager.GetNewTile();
		// On the first pick there is no previous tile, so both faces show the new one rather than
		// indexing tileOptions with -1.
		if (_lastTileIndex == -1) {
			_lastTileIndex = _currentTileIndex;
		}
		UpdateMaterial();
	}
	
	public void SelectSpecificTile(int tileIndex) {
		_lastTileIndex = _currentTileIndex;
		_currentTileIndex = tileIndex;
		UpdateMaterial();
	}

	void UpdateMaterial() {
		
		foreach ( MeshRenderer r in _renderers ) {
			foreach ( Material m in r.materials ) {
				if ( m.name.Contains("Old") ) {
					m.mainTexture = manager.tileOptions[_lastTileIndex].display;
				}
				else if ( m.name.Contains("New")) {
					m.mainTexture = manager.tileOptions[_currentTileIndex].display;
				}
				
				if ( m.mainTexture == null ) {
					Debug.Log("ERROR SETTING: " + m.name + " " + _lastTileIndex + " " + _currentTileIndex);
				}
			}
		}
		anim.Play();
		// Random.Range with int arguments excludes the upper bound, so this picks sfd1 or sfd2.
		SoundManager.PlaySFX("sfd" + Random.Range(1, 3));
	}
	
	public void ResetTile() {
		SelectRandomTile();
	}
	
	public int TileIndex {
		get {
			return _currentTileIndex;
		}
	}

	void OnMouseDown() {
		if ( _switching || !enabled) return;
		
		manager.PlaceTile(this);
		SelectRandomTile();
	}
}
