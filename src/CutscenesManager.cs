/*
 * Steps through an inspector-ordered array of cutscene actions, enabling one per NextAction call,
 * and switches whether a UI button can be pressed.
 */
using UnityEngine;


using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CutscenesManager : MonoBehaviour {


	[Tooltip("Add CutsceneAction script instances here. In the order you want them to be executed.")]
	public CutsceneAction[] ActionExecutionOrder;

	int nextActionIndex;

	public Button nextButton;

	public void NextAction()
	{
		// Calls after the last action do nothing, so the index never passes the array length.
		if(nextActionIndex < ActionExecutionOrder.Length)
		{   

			ActionExecutionOrder[nextActionIndex].EnableAction();
			nextActionIndex++; 
		}
		else
		{   
		}
	}

	public void DisableButton()
	{
		nextButton.interactable = false;
	}

	public void EnableButton()
	{
		nextButton.interactable = true;
	}

}
