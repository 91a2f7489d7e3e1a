using UnityEngine;
using UnityEngine.UI;

public class ScrollText : MonoBehaviour
{
	public Text text;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/*
	 * @brief 设置移动文本内容，并测量字符串对应的长度 */
	public void setText(string textString){
		text.text = textString;
		Vector2 size = text.rectTransform.sizeDelta;
	}
}
