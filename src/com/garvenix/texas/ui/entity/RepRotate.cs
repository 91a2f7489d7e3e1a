using UnityEngine;
using DG.Tweening;
namespace com.garvenix.texas.ui.entity
{
	public class RepRotate : MonoBehaviour {
		


		// Use this for initialization
		void Start () {
			
			startRun();
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void startRun()
		{
			Vector3 pos = new Vector3(Random.Range(0f,85f), Random.Range(0f,85f), Random.Range(0f,85f));
			float time = Random.Range(0.2f,1f);

			transform.DORotate(pos,time).SetEase(Ease.Linear).OnComplete(startRun);
		}


	}

}
