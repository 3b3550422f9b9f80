/*
 * Spawns pooled projectiles on the A button, at most one each _rate seconds. The projectile
 * template and its rate and pool size come from saved data at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterFire : CharacterBehaviour {

	[SerializeField] ProjectileCollection projectileCollection;

	List<GameObject> _listProjecttile = new List<GameObject>();
	List<GameObject> _listReuseProjecttile = new List<GameObject>();
	GameObject _currentProjectile;
	float _rate, _poolQuantity;
	
	CharacterDuck _duck;
	
	float _timeElapsed;
	internal bool isFiring;

	void Start() {
		this._duck = GetComponent<CharacterDuck>();
		this._currentProjectile = SavedData.GetCurrentProjectile();
		ProjectileEntity projectileEntity = this.projectileCollection.projectiles.Find( m => m.id == SavedData.currentProjectile );
		this._rate = projectileEntity.rate;
		this._poolQuantity = projectileEntity.poolQuantity;
	}

	void Update() {
		if (Time.timeScale == 0) return;

		if (InputManager.A_CLICKED && _timeElapsed > this._rate) {
			Vector3 position = this.transform.position;
			if (_duck.isDucking)
				position = new Vector3(position.x, position.y - 0.3f);
			CreateProjectile(position);
			_timeElapsed = 0f;
		} else {
			// isFiring is true only on a frame that launched a projectile.
			isFiring = false;
		}

		_timeElapsed += Time.deltaTime;

	}

	void CreateProjectile(Vector2 pos) {
		// Moves finished (inactive) projectiles to the reuse list; i-- keeps the loop from
		// skipping the element that shifts into the removed slot.
		for(int i = 0; _listProjecttile.Count != i; i++) {
			if (!_listProjecttile[i].activeSelf) {
				_listReuseProjecttile.Add(_listProjecttile[i]);
				_listProjecttile.Remove(_listProjecttile[i]);
				i--;
			}
		}
		
		// Only _poolQuantity projectiles fly at once; with a full pool the shot is skipped, but
		// Update still resets the timer.
		if (_listProjecttile.Count < this._poolQuantity) {
			if (_listReuseProjecttile.Count > 0)
			{
				_listReuseProjecttile[0].transform.position = pos;
				_listReuseProjecttile[0].GetComponent<CharacterProjectile>().SetStartPosition(pos);
				_listReuseProjecttile[0].SetActive(true);
				_listProjecttile.Add(_listReuseProjecttile[0]);
				_listReuseProjecttile.Remove(_listReuseProjecttile[0]);
			} else {
				// The template is deactivated so the clone starts inactive and gets its start
				// position before it is activated; the template is then re-enabled.
				this._currentProjectile.SetActive(false);
				GameObject go = Instantiate(_currentProjectile, pos, Quaternion.identity ); 
				go.GetComponent<CharacterProjectile>().SetStartPosition(pos);
				go.GetComponent<CharacterProjectile>().enabled = true;
				_listProjecttile.Add(go);
				go.SetActive(true);
				this._currentProjectile.SetActive(true);
			}
			isFiring = true;
		} else {
			isFiring = false;
		}
	}
}
