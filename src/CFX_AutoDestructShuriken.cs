/*
 * Polls the attached particle system, including its children, every 0.5 seconds after enabling,
 * and once nothing is alive either deactivates or destroys its GameObject.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	
	public bool OnlyDeactivate;
	
	void OnEnable() {
	StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive () {
		
		while(true) {
		yield return new WaitForSeconds(0.5f);
		if(!GetComponent<ParticleSystem>().IsAlive(true)) {
		if(OnlyDeactivate) {
		gameObject.SetActive(false);
		}
		else
		GameObject.Destroy(gameObject);
		break;
		}
		}
	}

}
