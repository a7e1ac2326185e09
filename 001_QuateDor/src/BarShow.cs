/*
 * On Android only, Awake sets AndroidStatusBar dimmed to the opposite of statusBar and applies the
 * chosen states value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UIControl;

public class BarShow : MonoBehaviour
{
	[Tooltip("状态栏是否显示状态及通知")]
	public bool statusBar;

	[Tooltip("状态栏样式")]
	public AndroidStatusBar.States states = AndroidStatusBar.States.VisibleOverContent;


	void Awake()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidStatusBar.dimmed = !statusBar;
			AndroidStatusBar.statusBarState = states;
		}
	}
}
