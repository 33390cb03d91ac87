/*
 * Runs the hints page of the inventory book, from opening it to closing it. Show works out the
 * text camera setup and the reveal button's screen rect, then starts the opening animation. When
 * that animation ends, AndroidShowEnd either runs a three-step confirmation chain (until
 * kHintsActive is set) or shows the saved hint page. CustomUpdate is polled by the caller and
 * gated by the mEnabled, mWaitforAnimation and mActive flags. Page flips hide the meshes, animate,
 * and only then change, refresh and save the hint index in their end callbacks.
 */
using UnityEngine;

public class HintsSystem : MonoBehaviour 
{
	public Camera mTextCamera;
	public Camera mHUDCamera;
	public Camera mCursorCamera;
	public tk2dTextMesh mHeader;
	public tk2dTextMesh mHeaderIntro;
	public tk2dTextMesh mMission;
	public tk2dTextMesh mMissionDesc;
	public tk2dTextMesh mHintsText;
	public Transform mMeshesRoot;
	public tk2dSprite mLeftButton;
	public tk2dSprite mRightButton;
	public tk2dSprite mTick;
	public tk2dSprite mHintsBookBackground;
	public tk2dSprite mOriginalBookBackground;
	public tk2dAnimatedSprite mAnimation;
	public ConfirmationWindow mConfirmationWindow;
	public Collider mButtonCollider;
	public HintScroll mScroll;
	/// <summary>
	/// Phrase ids indexed by GetMondayNumber()-1 in Show; a number of 0 or one past the array
	/// leaves the header empty.
	/// </summary>
	public int[] mDayHeaders;
	public Transform mCatsText;
	/// <summary>
	/// Paired by index with mZooms; Show uses indices 0 to 4, so both arrays need at least five
	/// entries.
	/// </summary>
	public Rect[] mRects;
	public float[] mZooms;
	public AndroidInventoryAnimations mInvAnimation;
	
	public static string kHintsActive = "HintsActive";
	public static string kLastHint = "LastActiveHint";
	public static string kPageAnim = "MovePageToHints";
	public static string kPageAnimInv = "MovePageToInventory";
	public static string kPageAnimLeft = "MoveHintsLeft";
	public static string kPageAnimRight = "MoveHintsRight";
	public static string kUnlockLevelPrefix = "HintUnlockLevel";
	public static string kDonePrefix = "HINT";
	public static string kHUDLayer = "HUD";
	/// <summary>
	/// The cursor and its children are moved to this layer while the page is open, so mCursorCamera
	/// draws them; SetCursors(false) puts them back on kHUDLayer.
	/// </summary>
	public static string kOverTextLayer = "Water";

	/// <summary>
	/// Z positions for the inventory's hints and menu buttons: the animation depth applies while an
	/// open, close or flip animation runs, the pre-animation depth otherwise.
	/// </summary>
	public float mPreAnimationButtonDepth = 9.8f;
	public float mAnimationButtonDepth = 2.0f;

	public static int kNumDeadKittiesAchievement = 20;
	
	/// <summary>
	/// mEnabled means the page owns input, mActive means hint pages are shown rather than the
	/// confirmation chain, and mWaitforAnimation swallows input until an open or close callback
	/// clears it.
	/// </summary>
	private bool mEnabled;
	private bool mActive;
	private LayerMask mLayerMask;
	
	private bool mWaitforAnimation;
	
	/// <summary>
	/// Screen-space rect of mButtonCollider, built in Show and hit-tested in CustomUpdate.
	/// </summary>
	private Rect mvButtonRect;
	
	private HintConfig mvCurrentHintConfig;
	
	private int mvCurrentHintIndex;
	
	void Awake()
	{
		// Mask with only the HUD layer bit, so the confirmation raycast hits only HUD colliders.
		mLayerMask = 1 << LayerMask.NameToLayer("HUD");
	}
	
	public void AdaptOrthographicSize()
	{
		// A base ortho size of 192 gives 384/192 = 2, so the page is scaled by 2 in x and y.
		float screenRatio = 384/Camera2D.sInstance.mBaseOrthoSize;
		
		transform.localScale = new Vector3(screenRatio, screenRatio, 1.0f);
	}
	
	public void Show()
	{
		// Doing these calculations to put the text camera in thre right position
		if (Camera2D.sInstance!=null)
		{			
			float aspect = mHUDCamera.aspect;
			
			// Exact match is tested first because the next range (1.7 up to 1.8) would also catch
			// 1.775 and leave the camera unchanged; aspects matching no branch, such as 1.45, also
			// keep the current rect and zoom.
			if (aspect==1.775f)
			{
				mTextCamera.rect = mRects[3];
				mTextCamera.orthographicSize = mZooms[3];
			}
			else if (aspect>=1.7f&&aspect<1.8f)
			{
			}
			else if (aspect<1.7f&&aspect>=1.6f)
			{
				mTextCamera.rect = mRects[0];
				mTextCamera.orthographicSize = mZooms[0];
			}
			else if (aspect<1.6f&&aspect>=1.5f)
			{
				mTextCamera.rect = mRects[1];
				mTextCamera.orthographicSize = mZooms[1];
			}
			else if (aspect<1.4f&&aspect>=1.3f)
			{
				mTextCamera.rect = mRects[2];
				mTextCamera.orthographicSize = mZooms[2];
			}
			else if (aspect<1.3f&&aspect>1.2f)
			{
				mTextCamera.rect = mRects[4];
				mTextCamera.orthographicSize = mZooms[4];
			}
		}

		// Top-left and bottom-right corners of the collider; screen y grows upward, so the rect
		// starts at p1.x, p2.y with height p1.y - p2.y.
		Vector3 p1 = new Vector3(mButtonCollider.bounds.min.x,mButtonCollider.bounds.max.y,0);
		p1 = mHUDCamera.WorldToScreenPoint(p1);
		Vector3 p2 = new Vector3(mButtonCollider.bounds.max.x,mButtonCollider.bounds.min.y,0);
		p2 = mHUDCamera.WorldToScreenPoint(p2);
		
		mvButtonRect = new Rect(p1.x,p2.y,p2.x-p1.x,p1.y-p2.y);
		
		// The animation runs on its own; the header and button texts below are filled in straight
		// away, and AndroidShowEnd continues the flow later.
		mInvAnimation.FromInventoryToHints(AndroidShowEnd);
		
		string lHeader = string.Empty;
		string lIntro = string.Empty;
		
		// The phrase is split on newlines: exactly two lines become header and intro, any other
		// count keeps only the first line as header.
		if (GameData.GetMondayNumber()>0 && GameData.GetMondayNumber()-1<mDayHeaders.Length)
		{
			XMLTextReader.Phrase t = XMLTextReader.GetPhrase(mDayHeaders[GameData.GetMondayNumber()-1]);
			
			if (t!=null)
			{
				string[] s = t.mText.Split('\n');
				
				if (s.Length==2)
				{
					lHeader = s[0];
					lIntro = s[1];
				}
				else
					lHeader = s[0];
			}
		}
		
		
		mHeader.text = lHeader;
		mHeader.Commit();
		
		mHeaderIntro.text = lIntro;
		mHeaderIntro.Commit();
		
		tk2dTextMesh lButtonText = mButtonCollider.GetComponentInChildren<tk2dTextMesh>();
		
		if (lButtonText!=null)
		{
			lButtonText.text = MenuInternationalization.GetPhrase(1100);
			lButtonText.Commit();
		}

		mCatsText.GetComponent<tk2dTextMesh>().text = MenuInternationalization.GetPhrase(1109);
		mCatsText.GetComponent<tk2dTextMesh>().Commit();

		AdjustButtonsDepth(true);
	}

	/// <summary>
	/// Sets only the z of both buttons' local positions, keeping x and y.
	/// </summary>
	public void AdjustButtonsDepth(bool animationDepth)
	{
		Vector3 lPos = Inventory.GetInstance().mHintsButton.transform.localPosition;
		lPos.z = animationDepth ? mAnimationButtonDepth : mPreAnimationButtonDepth;
		Inventory.GetInstance().mHintsButton.transform.localPosition = lPos;

		lPos = Inventory.GetInstance().mMenuButton.transform.localPosition;
		lPos.z = animationDepth ? mAnimationButtonDepth : mPreAnimationButtonDepth;
		Inventory.GetInstance().mMenuButton.transform.localPosition = lPos;
	}
	
	/// <summary>
	/// Callback for the opening animation; it lowers the buttons again and hands input to
	/// CustomUpdate.
	/// </summary>
	public void AndroidShowEnd()
	{
		mWaitforAnimation = false;

		AdjustButtonsDepth(false);

		mEnabled = true;
		
		if (!GameData.IsSetVariable(kHintsActive))
		{
			mActive = false;
			
			ShowFirstQuestion();
		}
		else
			ShowElements();
	}
	
	public void ShowElements()
	{
		mWaitforAnimation = false;
		mActive = true;
		
		// go to the last played hint level
		int lStartingIndex = SaveGameManager.GetInt(kLastHint,0);
	
		mvCurrentHintConfig = null;
		
		// A saved index outside the current hint list falls back to the first hint.
		if (lStartingIndex<0||lStartingIndex>=HintReader.GetHints().Length)
			lStartingIndex = 0;
			
		mvCurrentHintConfig = HintReader.GetHints()[lStartingIndex];
		mvCurrentHintIndex = lStartingIndex;
	
			
		SetCursors(true);
		
		// Matching the HUD zoom keeps the cursor drawn by mCursorCamera aligned with the HUD.
		mCursorCamera.orthographicSize = mHUDCamera.orthographicSize;
		
		UpdateHintElements();
	}
	
	protected void UpdateHintElements()
	{
		mMission.text = mvCurrentHintConfig.mHeader;
		mMission.Commit();
		
		mMissionDesc.text = mvCurrentHintConfig.mShortDescription;
		mMissionDesc.Commit();
		
		UpdateHintsText();
		
		mTick.GetComponent<Renderer>().enabled = HintConfig.GetStatus(mvCurrentHintConfig.mDay,mvCurrentHintConfig.mMission);
		// The right arrow shows only when a later hint exists and the left arrow only when an
		// earlier one does, matching the guards in MovePageRight and MovePageLeft.
		mRightButton.GetComponent<Renderer>().enabled = HintReader.GetHints().Length>1 && mvCurrentHintIndex<HintReader.GetHints().Length-1;
		mLeftButton.GetComponent<Renderer>().enabled = mvCurrentHintIndex>0;
		
		SetRenderers(true);
		
		mScroll.SetStatus(true);
		
		UpdateCatsButton();
	}
	
	/// <summary>
	/// The index is not changed here; AndroidPageRightEnd advances it when the flip animation
	/// finishes.
	/// </summary>
	protected void MovePageRight()
	{
		if (mvCurrentHintIndex>=HintReader.GetHints().Length-1)
			return;
		
		AdjustButtonsDepth(true);

		SetRenderers(false);

		mInvAnimation.HintsPageFlipRight(AndroidPageRightEnd);

		SoundReference.Play("PasarPagina", null);
	}
	
	public void AndroidPageRightEnd()
	{
		AdjustButtonsDepth(false);

		SetRenderers(true);
		
		// Saved under kLastHint so that ShowElements reopens the book on this page.
		mvCurrentHintIndex++;
		mvCurrentHintConfig = HintReader.GetHints()[mvCurrentHintIndex];
			
		UpdateHintElements();
		
		mScroll.ResetPositions();
		
		// Persisting here, after the flip, means an interrupted flip keeps the previous page
		// saved.
		SaveGameManager.SetInt(kLastHint,mvCurrentHintIndex);
	}
	
	protected void MovePageLeft()
	{
		if (mvCurrentHintIndex<=0)
			return;

		AdjustButtonsDepth(true);
		
		SetRenderers(false);

		mInvAnimation.HintsPageFlipLeft(AndroidPageLeftEnd);
		
		SoundReference.Play("PasarPagina", null);
	}
	
	public void AndroidPageLeftEnd()
	{
		AdjustButtonsDepth(false);

		SetRenderers(true);
		
		mvCurrentHintIndex--;
		mvCurrentHintConfig = HintReader.GetHints()[mvCurrentHintIndex];
		
		UpdateHintElements();
		
		mScroll.ResetPositions();
		
		SaveGameManager.SetInt(kLastHint,mvCurrentHintIndex);
	}
	
	protected void UpdateHintsText()
	{
		if (mvCurrentHintConfig==null)
			return;

		mHintsText.text = mvCurrentHintConfig.GetActiveHints();
		mHintsText.Commit();
		
		// Only switches the text camera on; switching it off is left to SetRenderers(false).
		if (!string.IsNullOrEmpty(mHintsText.text))
		{
			mHintsText.GetComponent<Renderer>().enabled = true;
			mTextCamera.enabled = true;
		}
		
	}
	
	/// <summary>
	/// Animated close: input stays swallowed until AndroidHideEnd clears mEnabled.
	/// </summary>
	public void Hide()
	{
		SetRenderers(false);
		
		mWaitforAnimation = true;

		mInvAnimation.FromHintsToInventory(AndroidHideEnd);

		mScroll.SetStatus(false);

		AdjustButtonsDepth(true);
		
		SetCursors(false);
	}
	
	/// <summary>
	/// Immediate close with no animation; it also hides the book background and clears both flags
	/// at once.
	/// </summary>
	public void FastHide()
	{
		SetRenderers(false);
		mScroll.SetStatus(false);
		
		mHintsBookBackground.GetComponent<Renderer>().enabled = false;
		mWaitforAnimation = false;
		mEnabled = false;

		AdjustButtonsDepth(false);
		SetCursors(false);
	}
	
	public void AndroidHideEnd()
	{
		Inventory.GetInstance().ChangePageAnimationEndCallback(null,0);
		
		mWaitforAnimation = false;
		mEnabled = false;

		AdjustButtonsDepth(false);
	}
	
	/// <summary>
	/// With true the cursor goes onto kOverTextLayer and the cursor camera is enabled; with false
	/// it returns to kHUDLayer.
	/// </summary>
	public void SetCursors(bool overText)
	{		
		mCursorCamera.enabled = overText;
		
		Cursor.GetCursor().gameObject.layer = LayerMask.NameToLayer(overText?kOverTextLayer:kHUDLayer);
		
		foreach(Transform l in Cursor.GetCursor().transform)
		{
			l.gameObject.layer = LayerMask.NameToLayer(overText?kOverTextLayer:kHUDLayer);
		}
	}
	
	/// <summary>
	/// Returns false only while the page is closed; true means the page took this frame's input.
	/// Checks run in order: animation wait, confirmation chain, scroll handling, then clicks and
	/// the scroll wheel.
	/// </summary>
	public bool CustomUpdate()
	{
		if(!mEnabled)	
			return false;
		
		if (mWaitforAnimation)
			return true;
		
		if(!mActive)
		{
			ConfirmationWindowCheck();

			return true;
		}
		
		if(mScroll.CustomUpdate())
		{			
			return true;
		}
		
		if (InputManager.IsLeftButtonPressed(6))
		{
			// The result is read as 1 for the right arrow and -1 for the left arrow.
			int lHit = Inventory.GetInstance().IsPositionOverPageChangeButton(InputManager.GetMousePosition3());
			
			if (lHit==1)
			{
				MovePageRight();
			}
			else if (lHit==-1)
			{
				MovePageLeft();
			}
			else if (mvButtonRect.Contains(InputManager.GetMousePosition3()) && mButtonCollider.GetComponent<Renderer>().enabled)
			{
				if (mvCurrentHintConfig!=null)
				{	
					mvCurrentHintConfig.IncrementHintLevel();
					UpdateHintsText();
					mScroll.SetPosition(1.0f);
					UpdateCatsButton();
					
					SoundReference.Play("MatarGato", null);
					
					// The counter is persisted, and the achievement fires only when it reaches
					// exactly kNumDeadKittiesAchievement, so later reveals do not unlock it again.
					int lDeadKitties = SaveGameManager.GetInt("GatosMuertos",0);
					lDeadKitties++;
					if (lDeadKitties == kNumDeadKittiesAchievement)
						SteamManager.UnlockAchievement(9);
					SaveGameManager.SetInt("GatosMuertos",lDeadKitties);
				}
			}
			else if (Inventory.GetInstance().IsPositionOverHintsButton(InputManager.GetMousePosition3()))
			{
				Hide();
			}
			else if (Inventory.GetInstance().IsPositionOverMenuButton(InputManager.GetMousePosition3()))
			{
				// The menu button closes the inventory with EndCloseInventory, which then shows
				// the menu; clicking outside the book or scrolling down closes it with no
				// callback.
				FastHide();
				Inventory.CloseInventory(EndCloseInventory);
				
				mInvAnimation.HideHintsBackground();
			}
			else if (Inventory.GetInstance().IsPositionOutOfBookBounds(InputManager.GetMousePosition3()))
			{
				FastHide();
				Inventory.CloseInventory(null);
				
				mInvAnimation.HideHintsBackground();
			}
		}
		else if (Inventory.GetInstance().UseScrollWheel)
		{
			if(InputManager.GetScrollAxis(6)<0)
			{
				FastHide();
				Inventory.CloseInventory(null);

				mInvAnimation.HideHintsBackground();
			}
		}
		
		
		return true;
		
	}

	private void EndCloseInventory()
	{
		MenuDaemon.ShowMenuAt(2);
	}

	/// <summary>
	/// While the confirmation chain runs, a click raycasts the HUD layer and executes any
	/// RegularButton it hits.
	/// </summary>
	protected void ConfirmationWindowCheck()
	{
		if (!InputManager.IsLeftButtonPressed(6))
			return;
		
		RaycastHit lHit;
		
		Ray lRay = mHUDCamera.ScreenPointToRay(InputManager.GetMousePosition3());
		
		if(Physics.Raycast(lRay,out lHit,100000,mLayerMask))
		{
			RegularButton lButton = lHit.transform.GetComponent<RegularButton>();

			if(lButton != null) 
				lButton.Execute();
		}
		
	}
	
	/// <summary>
	/// Each answer feeds the next question; a false at any step calls Hide, and three trues reach
	/// LastQuestionResult.
	/// </summary>
	protected void ShowFirstQuestion()
	{
		mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1097),ShowSecondQuestion);
	}
	
	protected void ShowSecondQuestion(bool modalResult)
	{
		if (!modalResult)
		{
			Hide();
			return;
		}
		
		mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1098),ShowThirdQuestion);
	}
	
	protected void ShowThirdQuestion(bool modalResult)
	{	
		if (!modalResult)
		{
			Hide();
			return;
		}

		mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1099),LastQuestionResult);
	}
	
	protected void LastQuestionResult(bool modalResult)
	{
		if (!modalResult)
		{
			Hide();
			return;
		}

		// The achievement is unlocked only the first time hints are activated.
		if (!GameData.IsSetVariable(kHintsActive))
			SteamManager.UnlockAchievement(8);

		GameData.SetVariable(kHintsActive);
		
		ShowElements();
	}
	
	/// <summary>
	/// The reveal button, its renderers and the mCatsText renderers are hidden once every hint is
	/// active or the mission's status is set.
	/// </summary>
	protected void UpdateCatsButton()
	{
		bool lActive = true;
		
		if(mvCurrentHintConfig.AllHintsActive() || HintConfig.GetStatus(mvCurrentHintConfig.mDay,mvCurrentHintConfig.mMission))
		     lActive = false;
		
		Renderer[] l = mCatsText.GetComponentsInChildren<Renderer>();
		
		mCatsText.GetComponent<Renderer>().enabled = lActive;
		
		for(int i=0; i<l.Length;i++)
			l[i].enabled = lActive;
		
		mButtonCollider.GetComponent<Renderer>().enabled = lActive;
		
		l = mButtonCollider.GetComponentsInChildren<Renderer>();
		
		for(int i=0; i<l.Length;i++)
			l[i].enabled = lActive;
	}
	
	
	/// <summary>
	/// Passing true re-enables only the renderers under mMeshesRoot; the text camera, hint text and
	/// tick come back through UpdateHintElements and UpdateHintsText.
	/// </summary>
	protected void SetRenderers(bool status)
	{
		Renderer[] l = mMeshesRoot.GetComponentsInChildren<Renderer>();
		
		for(int i=0; i<l.Length;i++)
			l[i].enabled = status;
		
		if (!status)
		{
			mTextCamera.enabled = false;
			
			mHintsText.GetComponent<Renderer>().enabled = false;
			
			mTick.GetComponent<Renderer>().enabled = false;
		}
	}
	
}
