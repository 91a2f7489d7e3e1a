/*
 * Spawns ten star images at random times between 0.2 and 2 seconds, and each then rises and spins
 * forever inside this RectTransform's area. createOneStar builds a star and starts both loops.
 * When a rise ends, replay restarts it from a new random point with a fresh scale. rerotate keeps
 * flipping the spin between 0 and 180 degrees using the star's first duration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarEffect : MonoBehaviour
{

    public Sprite ui_star_sprite;

    Vector2 ui_size;
	
    void Awake()
    {
        // The size is cached once here, so later size changes do not move the spawn area.
        ui_size = gameObject.GetComponent<RectTransform>().sizeDelta;
    }
	// Use this for initialization
	void Start ()
	{
        for (int n = 0; n < 10; n ++)
        {
            float t = Random.Range(0.2f, 2f);
            Invoke("createOneStar", t);
        }
    }
	

	// Update is called once per frame
	void Update ()
	{
	

	}

    void createOneStar()
    {
        GameObject obj = new GameObject("star");
        obj.transform.parent = transform;
        Image image = obj.AddComponent<Image>();
        image.sprite = ui_star_sprite;
        float x = Random.Range(-ui_size.x / 2, ui_size.x / 2);
        // Spawn y runs from 5 units below the bottom edge up to 30% of the half-height above
        // center; a height of 100 gives -55 to 30.
        float y = Random.Range(-ui_size.y / 2 - 5, ui_size.y / 2 * 0.6f);
        obj.transform.localPosition = new Vector3(x, y, 0);
        float s = Random.Range(0.15f, 0.6f);
        obj.transform.localScale = new Vector3(0, 0, 0);
        obj.transform.DOScale(s, 0.2f);
        float time = Random.Range(0.2f, 4.5f);
        float ty = Random.Range(ui_size.y * 0.4f, ui_size.y * 0.5f);
        float rt = Random.Range(0.8f, 3.5f);
        obj.transform.DORotate(new Vector3(0, 0, 180f), rt).SetEase(Ease.Linear).OnComplete(() => {
            rerotate(obj.transform, rt);
        });
        obj.transform.DOLocalMoveY(ty, time).SetDelay(0.2f).SetEase(Ease.Linear).OnComplete(() => {
            replay(obj.transform);
        });
    }

    void replay(Transform tf)
    {
        float x = Random.Range(-ui_size.x / 2, ui_size.x / 2);
        float y = Random.Range(-ui_size.y / 2 - 5, ui_size.y / 2 * 0.6f);
        tf.localPosition = new Vector3(x, y, 0);
        float s = Random.Range(0.15f, 0.6f);
        tf.localScale = new Vector3(0, 0, 0);
        tf.DOScale(s, 0.2f);
        float time = Random.Range(0.2f, 4.5f);
        float ty = Random.Range(ui_size.y * 0.4f, ui_size.y * 0.5f);
        tf.DOLocalMoveY(ty, time).SetDelay(0.2f).SetEase(Ease.Linear).OnComplete(() => {
            replay(tf);
        });
    }
    void rerotate(Transform tf,float time)
    {
        float z = tf.rotation.eulerAngles.z;
        // Anything under 1 degree counts as resting at 0, so the next turn goes to 180; otherwise
        // it turns back to 0.
        if(z < 1.0f)
        {
            z = 180f;
        }
        else
        {
            z = 0f;
        }
        tf.DORotate(new Vector3(0, 0, z), time).SetEase(Ease.Linear).OnComplete(() => {
            rerotate(tf, time);
        });
    }
}
