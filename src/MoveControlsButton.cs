/*
 * Switches the controls screen between two pages. Each button has a fixed mPage value and shows
 * that page: page 0 shows the first screen, the right arrow and the keyboard labels. Page 1 shows
 * the second screen, the left arrow and the controller labels. The other page's set is hidden.
 * Only the visible arrow keeps its collider, so the hidden arrow cannot be clicked.
 */
using UnityEngine;

public class MoveControlsButton : MenuButton {
	
	public Transform mControlScreen1;
	public Transform mControlScreen2;
	
    public Transform mLeftArrow;
    public Transform mRightArrow;
		
	public int mPage;
	
	public Transform mKeyBoardLabels;
	public Transform mXboxControllerLabels;

    public MoveControlsButton()
        : base()
    {
        mPage = 0;
    }

    public override void Startup()
    {
    }

    public override void Execute()
	{
        // Does nothing while no menu exists.
        if (MenuController.GetInstance() == null) return;
		ChangePage();
	}
	
	public void ChangePage()
	{
		// Any value other than 1 falls back to page 0.
		switch (mPage)
		{
		case 0:
			MovePage0();
			break;
		case 1:
			MovePage1();
			break;
		default:
			MovePage0();
			break;
		}		
	}
	
	public void MovePage0()
	{
		Renderer[] renderers;
               // GetComponentsInChildren includes the object itself but, by default, skips
               // inactive children, so those keep their renderer state.
               renderers = mControlScreen1.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
        renderers = mRightArrow.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
		renderers = mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
		// Both arrows must carry a Collider, or these lines throw.
		mRightArrow.GetComponent<Collider>().enabled = true;
		
		renderers = mControlScreen2.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
        renderers = mLeftArrow.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
		renderers = mXboxControllerLabels.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
		mLeftArrow.GetComponent<Collider>().enabled = false;

	}
	
	public void MovePage1()
	{
		Renderer[] renderers;
        renderers = mControlScreen2.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
        renderers = mLeftArrow.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
		renderers = mXboxControllerLabels.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = true;
		mLeftArrow.GetComponent<Collider>().enabled = true;
		
		renderers = mControlScreen1.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
        renderers = mRightArrow.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
		renderers = mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for (int i = renderers.Length - 1; i >= 0 ; --i) renderers[i].enabled = false;
		mRightArrow.GetComponent<Collider>().enabled = false;
	}
}
