/*
 * Once a second, destroys the first 2D collider within five units and spawns unit 18 with this
 * object's tag there, plus an effect.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Nekromanta : MonoBehaviour
{
	public GameObject ozywienie;

	// Use this for initialization
	public void Start()
	{ StartCoroutine(Akcja());
	}

	public IEnumerator Akcja()
	{ Panel panel=GetComponent <AI>().panel;
	  while(true)
	  { yield return new WaitForSeconds(1);
	   Collider2D zwloki=Physics2D.OverlapCircle(transform.position, 5);
	   if(zwloki==null) continue;
	   Destroy(zwloki.gameObject);
	   Transform obiekt=panel.TworzenieJednostka(18, tag, zwloki.transform.position);
	   obiekt.GetComponent <AI>().Invoke("Smierc", 40);
	   // The unit and its effect expire on timers: 40 and 5 seconds.
	   Destroy(obiekt.gameObject, 40);
	   Destroy(Instantiate(ozywienie, obiekt.position, Quaternion.Euler(-90, 0, 0)), 5);
	  // This wait plus the loop's one second gives 13 seconds between raises.
	  yield return new WaitForSeconds(12);
      }
	}
}
