/*
 * Drives a scripted duel scene by moving the Jay sprites between still, dancing and attacking
 * poses. Each transition hides the current interactive zone and looping sprite and plays a
 * transition clip; its completion handler then shows the next zone and loop. The Run* message
 * handlers set mvDoCallbackAfterFinishing so DoCallback resumes the caller at the end.
 * RunStartDuel instead sets mvInvokeFromTest, which makes transitions pick "Test" handlers that
 * chain into the next duel step: attack pose, headline phrase, back to dance, dialog options, then
 * a win or the next question. Win, failure and rejection each run a Persistence event and finish
 * by returning Jay to the dance pose, which invokes the shared mvCallback.
 */
using UnityEngine;
using System.Collections;

public class JayDuel_5 : MonoBehaviour
{	
	public tk2dAnimatedSprite JayRimasBucleInicio;
	public string JayRimasBucleInicioAnimationName = string.Empty;
	
	public tk2dAnimatedSprite JayRimasInicio;
	public string JayRimasInicioAnimationName = string.Empty;
	
	public tk2dAnimatedSprite JayRimasVolver;
	public string JayRimasVolverAnimationName = string.Empty;
	
	public tk2dAnimatedSprite BobCigarro;
	public string BobCigarroAnimationName = string.Empty;
	public tk2dAnimatedSprite BobCigarroCabeza;
	
	// Other animations needed
	public tk2dAnimatedSprite JayRimasBucle;
	public tk2dAnimatedSprite JayRimasAtaque;
	
	public InteractiveZone JayNPC;
	public InteractiveZone JayRimasNPC;
	public InteractiveZone JayBailandoNPC;
	
	public InteractiveZone BobNPC;
	public InteractiveZone BobCigarroNPC;
	
	public InteractiveZone Cigarro;
	
	/// <summary>
	/// Both arrays are indexed by mvCurrentQuestion; the dialogs array's length is the number of
	/// questions, so the headlines array needs at least as many entries.
	/// </summary>
	public int[] mDuelQuestionHeadlines;
	public int[] mDuelQuestionDialogs;
	
	/// <summary>
	/// The only question index on which mDuelWinOption wins; on every other question the chosen
	/// option is ignored.
	/// </summary>
	public int mQuestionWithCorrectAnswer;
	
	// Events for refusal, failure and success
	public int mDuelRejectFirstTimeEventID;
	public int mDuelRejectEventID;
	public int mDuelWinEventID;
	public int mDuelFailureEventID;
	
	// The option index of the correct answer
	public int mDuelWinOption;
	
	// Dynamic state variables	
	private int mvCurrentQuestion;
	
	private Vector2 phraseData;
	private AudioSource audioSource;
	
	// Callback control variables for diverse operations
	private bool mvDoCallbackAfterFinishing;
	
	// Boolean to return to correct callback for the test duel
	private bool mvInvokeFromTest;
	private bool mvWinTest;
		
	private MultiplexedAnimation.Callback mvCallback;
	
	// Defines if Randal has rejected the challenge for the first time.
	private bool mvRejectedFirstTime = true;
	
	// Defines if Randal has failed the challenge at any time.
	private bool mvNotFailed = true;
	
	void Awake ()
	{
		StartCoroutine("WaitForGameData");
	}
	
	// Wait for GameData to be initilized, we loose references to objects otherwise
	IEnumerator WaitForGameData(){
		while(GameData.GetInstance() == null){			
			yield return null;
		}
		
		// One extra frame passes after GameData appears before the "Radio_5" zone is queried; if
		// it is visible, all sound stops and the radio music restarts.
		yield return null;
		if(IZonesManager.GetIZonesManager().GetZone("Radio_5").GetVisibility()){
			SoundSystem.Stop(false);
			SoundReference.Play("MusicaRadioNueva");
		}
	}
	
	public void RunMusicStart (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Cleared so the still-to-dance transition started below does not call back; the caller
		// resumes only when BobCigarroAnimationEndCallback runs, with both clips playing at once.
		mvDoCallbackAfterFinishing = false;
		
		// HACK - Theoretically we should not need to disable the NPC, this should
		// be done in the first frame of Bob's intro animation, but it still gets
		// included in boxes. We have input live, so this might be risky, but...
		BobNPC.SetVisibility(false);
		BobNPC.SetStatus(false);
		
		BobCigarro.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BobCigarroAnimationEndCallback);	
		BobCigarro.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BobCigarroAnimationEventCallback);
		BobCigarro.GetComponent<Renderer>().enabled = true;
		BobCigarro.Play(BobCigarroAnimationName);
		
		ChangeJayStillToDance();
	}
	
	public void BobCigarroAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Event frames are matched by name: "tiraCigarro" enables the Cigarro zone, "cigarroSuelo"
		// plays a sound, and others are ignored.
		if(frame.eventInfo.Equals("tiraCigarro")){
			Cigarro.SetVisibility(true);
			Cigarro.SetStatus(true);
		}
		else if(frame.eventInfo == "cigarroSuelo"){
			SoundReference.Play("Cigarro suelo");
		}
	}
	
	public void BobCigarroAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		
		
		BobCigarro.GetComponent<Renderer>().enabled = false;	
		// Delegates are cleared so later plays of BobCigarro do not re-enter these handlers.
		BobCigarro.animationCompleteDelegate = null;
		BobCigarro.animationEventDelegate = null;
		
		BobCigarroNPC.SetStatus(true);
		BobCigarroNPC.SetVisibility(true);
		
		BobCigarroCabeza.GetComponent<Renderer>().enabled = true;
		BobCigarroCabeza.Play();
		
		// Calls mvCallback directly rather than through DoCallback, so it fires whatever
		// mvDoCallbackAfterFinishing holds.
		mvCallback();
	}
	
	/// <summary>
	/// Each Run* handler stores the caller and clears mvInvokeFromTest so the non-test end handlers
	/// are chosen. It also sets mvDoCallbackAfterFinishing so that handler's DoCallback resumes the
	/// caller.
	/// </summary>
	public void RunChangeJayDanceToStill(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvInvokeFromTest = false;
		mvDoCallbackAfterFinishing = true;
		ChangeJayDanceToStill();
	}
	
	public void RunChangeJayStillToDance(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvInvokeFromTest = false;
		mvDoCallbackAfterFinishing = true;
		ChangeJayStillToDance();
	}
	
	public void RunChangeJayStillToAttack(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvInvokeFromTest = false;
		mvDoCallbackAfterFinishing = true;
		ChangeJayStillToAttack();
	}
	
	public void RunChangeJayAttackToStill(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvInvokeFromTest = false;
		mvDoCallbackAfterFinishing = true;
		ChangeJayAttackToStill();
	}
	
	public void ChangeJayDanceToStill()
	{		
		JayBailandoNPC.SetStatus(false);
		JayBailandoNPC.SetVisibility(false);
		
		JayRimasBucle.Stop();
		JayRimasBucle.GetComponent<Renderer>().enabled = false;
		
		// In a duel the Test end handler is chosen, and on a win the scratch-and-music coroutine
		// runs alongside the clip.
		if(mvInvokeFromTest){
			if(mvWinTest){
				StartCoroutine("ScratchAndMusic");
			}
			
			JayRimasBucleInicio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(JayRimasBucleInicioInvAnimationEndCallbackTest);					
		}
		else{
			JayRimasBucleInicio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(JayRimasBucleInicioInvAnimationEndCallback);	
		}
		JayRimasBucleInicio.GetComponent<Renderer>().enabled = true;
		// Uses the same sprite as still-to-dance, with "Inv" appended to the configured clip name;
		// a name "A" plays "AInv".
		JayRimasBucleInicio.Play(JayRimasBucleInicioAnimationName + "Inv");
	}
	
	public void JayRimasBucleInicioInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasBucleInicio.animationCompleteDelegate = null;
		JayRimasBucleInicio.GetComponent<Renderer>().enabled = false;
		
		JayNPC.SetVisibility(true);
		JayNPC.SetStatus(true);
		
		DoCallback();	
	}
	
	public void JayRimasBucleInicioInvAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasBucleInicio.animationCompleteDelegate = null;
		JayRimasBucleInicio.GetComponent<Renderer>().enabled = false;
		
		JayNPC.SetVisibility(true);
		JayNPC.SetStatus(true);
		
		// mvWinTest, set by ShowCurrentQuestionDialogCallback or ShowCurrentQuestion, picks which
		// Persistence event runs next.
		if(mvWinTest){
			ShowWinEvent();
		}
		else{
			ShowFailEvent();
		}
	}
	
	public void ChangeJayStillToDance()
	{
		JayNPC.SetVisibility(false);
		JayNPC.SetStatus(false);
		
		JayRimasBucleInicio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ChangeJayStillToDanceAnimationEndCallback);	
		JayRimasBucleInicio.GetComponent<Renderer>().enabled = true;
		JayRimasBucleInicio.Play(JayRimasBucleInicioAnimationName);	
	}
	
	public void ChangeJayStillToDanceAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasBucleInicio.animationCompleteDelegate = null;
		JayRimasBucleInicio.GetComponent<Renderer>().enabled = false;
		
		JayBailandoNPC.SetStatus(true);
		JayBailandoNPC.SetVisibility(true);
		
		JayRimasBucle.GetComponent<Renderer>().enabled = true;
		// The dance loop starts only once the intro clip has ended and been hidden, so the two
		// never show together.
		JayRimasBucle.Play();
		DoCallback();	
	}
	
	public void ChangeJayDanceToAttack()
	{	
		JayBailandoNPC.SetStatus(false);
		JayBailandoNPC.SetVisibility(false);
		
		JayRimasBucle.Stop();
		JayRimasBucle.GetComponent<Renderer>().enabled = false;
		
		// Shared with ChangeJayStillToAttack so both ways into the attack pose choose the same end
		// handler.
		SetStartAtackCallbackMethod();
		JayRimasInicio.GetComponent<Renderer>().enabled = true;
		JayRimasInicio.Play(JayRimasInicioAnimationName);
	}
	
	public void JayStartAttackAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{	
		JayRimasInicio.animationCompleteDelegate = null;
		JayRimasInicio.GetComponent<Renderer>().enabled = false;
		
		JayRimasNPC.SetStatus(true);
		JayRimasNPC.SetVisibility(true);
		
		JayRimasAtaque.GetComponent<Renderer>().enabled = true;
		JayRimasAtaque.Play();
		
		DoCallback();
	}
	
	public void JayStartAttackAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasInicio.animationCompleteDelegate = null;
		JayRimasInicio.GetComponent<Renderer>().enabled = false;
		
		JayRimasNPC.SetStatus(true);
		JayRimasNPC.SetVisibility(true);
		
		JayRimasAtaque.GetComponent<Renderer>().enabled = true;
		JayRimasAtaque.Play();
		
		// Show the rest of the action/animation
		ShowPhraseData();
	}
	
	public void ChangeJayAttackToDance()
	{	
		JayRimasNPC.SetStatus(false);
		JayRimasNPC.SetVisibility(false);
		
		JayRimasAtaque.Stop();
		JayRimasAtaque.GetComponent<Renderer>().enabled = false;
		
		if(mvInvokeFromTest){
			JayRimasVolver.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ChangeJayAttackToDanceAnimationEndCallbackTest);
		}
		else{
			JayRimasVolver.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ChangeJayAttackToDanceAnimationEndCallback);	
		}
		
		JayRimasVolver.GetComponent<Renderer>().enabled = true;
		JayRimasVolver.Play(JayRimasVolverAnimationName);	
	}
	
	public void ChangeJayAttackToDanceAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasVolver.GetComponent<Renderer>().enabled = false;
		JayRimasVolver.animationCompleteDelegate = null;
		
		JayBailandoNPC.SetStatus(true);
		JayBailandoNPC.SetVisibility(true);
		
		JayRimasBucle.GetComponent<Renderer>().enabled = true;
		// Ends in the dance loop without calling DoCallback.
		JayRimasBucle.Play();
	}
	
	public void ChangeJayAttackToDanceAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasVolver.GetComponent<Renderer>().enabled = false;
		JayRimasVolver.animationCompleteDelegate = null;
		
		JayBailandoNPC.SetStatus(true);
		JayBailandoNPC.SetVisibility(true);
		
		JayRimasBucle.GetComponent<Renderer>().enabled = true;
		JayRimasBucle.Play();
		
		// We are here because we are calling this method
		// from ShowPhraseData(). Do this magic to call the method
		// to continue with the test.
		ShowDialogOptions();
	}

	public void ChangeJayStillToAttack()
	{
		JayNPC.SetVisibility(false);
		JayNPC.SetStatus(false);
		
		SetStartAtackCallbackMethod();
		JayRimasInicio.GetComponent<Renderer>().enabled = true;
		JayRimasInicio.Play(JayRimasInicioAnimationName);	
	}
	
	public void ChangeJayAttackToStill()
	{
		JayRimasNPC.SetStatus(false);
		JayRimasNPC.SetVisibility(false);
		
		JayRimasAtaque.Stop();
		JayRimasAtaque.GetComponent<Renderer>().enabled = false;
		
		JayRimasVolver.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ChangeJayAttackToStillAnimationEndCallback);	
		JayRimasVolver.GetComponent<Renderer>().enabled = true;
		JayRimasVolver.Play(JayRimasVolverAnimationName);	
	}
	
	public void ChangeJayAttackToStillAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		JayRimasVolver.GetComponent<Renderer>().enabled = false;
		JayRimasVolver.animationCompleteDelegate = null;
		
		JayNPC.SetVisibility(true);
		JayNPC.SetStatus(true);
		
		DoCallback();
	}
	
	/// <summary>
	/// When mvDoCallbackAfterFinishing is false, as after RunMusicStart, the transition finishes
	/// without resuming anyone.
	/// </summary>
	private void DoCallback(){
		if(mvDoCallbackAfterFinishing){
			mvCallback();
		}
	}
	
	private void SetStartAtackCallbackMethod(){
		if(mvInvokeFromTest){			
			JayRimasInicio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(JayStartAttackAnimationEndCallbackTest);	
		}
		else{
			JayRimasInicio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(JayStartAttackAnimationEndCallback);	
		}
	}
	
	public void RunStartDuel(MessageInfo.MessageParameters parameters){	
		// mvDoCallbackAfterFinishing is left as it is; the Test end handlers never call
		// DoCallback, so the caller resumes only after the closing still-to-dance transition.
		mvCurrentQuestion = 0;	
		mvCallback = parameters.mCallback;
		mvInvokeFromTest = true;
		ShowCurrentQuestion();
	}
	
	private void RejectEventCallback(bool canceled)
	{
		Debug.Log("Esta saliendo");
		CharacterController2D.GetCharacter().SetStatus(false);
		// Set true so the closing ChangeJayStillToDance resumes the caller stored by
		// RunRejectDuel.
		mvDoCallbackAfterFinishing = true;
		ChangeJayStillToDance();	
	}
	
	private void ShowCurrentQuestion(){
		// The end-of-questions check comes first, so an empty mDuelQuestionDialogs sends
		// RunStartDuel straight to the fail path. Question 0 starts from the still pose; later
		// questions start from the dance pose that the previous answer left.
		if(mvCurrentQuestion == mDuelQuestionDialogs.Length){
			if(mvNotFailed){
				mvNotFailed = false;
			}
			
			// Reaching here means every question was answered without the winning option, so the
			// fail event follows the still transition.
			mvWinTest = false;
			ChangeJayDanceToStill();
		}
		else if(mvCurrentQuestion == 0){
			ChangeJayStillToAttack();
		}
		else{
			ChangeJayDanceToAttack();
		}
	}
	
	private void ShowFailEvent(){
		Persistence.GetEvent(mDuelFailureEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(FailureEventCallback), null);
	}
	
	private void ShowWinEvent(){
		Persistence.GetEvent(mDuelWinEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(WinEventCallback), null);
	}
	
	IEnumerator ScratchAndMusic(){
		SoundReference.Stop("MusicaRadioNueva");
		SoundReference.Play("ScratchTuMadre");
		
		yield return new WaitForSeconds(1.5f);
		
		SoundReference.Play("MusicaRadioNueva");
	}
	
	private void ShowPhraseData(){
		StartCoroutine("RotateRandal");
	}
	
	IEnumerator RotateRandal(){
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		yield return null;
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		// Talk direction is set one frame earlier. The phrase shows the current question's
		// headline, and ShowCurrentQuestionCoroutine, passed as the phrase delegate, continues the
		// duel by returning Jay to the dance pose.
		phraseData = DialogAction.ShowPhrase(mDuelQuestionHeadlines[mvCurrentQuestion], true, true, ref audioSource, new DialogAction.PhraseDelegate(ShowCurrentQuestionCoroutine), true, false, true, false, 0.1f, true);
	}
	
	public void ShowCurrentQuestionCoroutine(){
		ChangeJayAttackToDance();	
	}
	
	private void ShowDialogOptions(){
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		DialogManager.ShowDialog(mDuelQuestionDialogs[mvCurrentQuestion], true, new DialogManager.EndDialogCallback(ShowCurrentQuestionDialogCallback));
	}

	private void ShowCurrentQuestionDialogCallback(int selectedOption)
	{
		// Push(1) runs only when IsLocked(1) reports false.
		if(!InputManager.IsLocked(1)){
			InputManager.Push(1);
		}

		// Example: three dialogs, mQuestionWithCorrectAnswer 1, mDuelWinOption 2. Question 0
		// always advances. On question 1, option 2 wins and any other option moves on to question
		// 2. After question 2, mvCurrentQuestion becomes 3, equals the length, and the fail path
		// runs.
		if(mvCurrentQuestion == mQuestionWithCorrectAnswer && selectedOption == mDuelWinOption){
			mvWinTest = true;
			ChangeJayDanceToStill();
		}
		else{
			mvCurrentQuestion++;
			ShowCurrentQuestion();
		}
		
	}
	
	private void WinEventCallback(bool canceled)
	{
		// The variable is set before the coroutine, so it is in place when the closing transition
		// resumes the caller.
		GameData.SetVariable("JayEntregaMascara_5");
		
		StartCoroutine("RotateRandalWin");
	}
	
	IEnumerator RotateRandalWin(){
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		yield return null;
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		// Set true so the end handler of ChangeJayStillToDance resumes the caller of RunStartDuel;
		// RotateRandalFail does the same.
		mvDoCallbackAfterFinishing = true;
		ChangeJayStillToDance();
	}
	
	private void FailureEventCallback(bool canceled){
		StartCoroutine("RotateRandalFail");
	}
	
	IEnumerator RotateRandalFail(){
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		yield return null;
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		mvDoCallbackAfterFinishing = true;
		ChangeJayStillToDance();
	}
	
	public void RunRejectDuel(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		StartCoroutine("RotateRandalReject");
	}
	
	IEnumerator RotateRandalReject(){
		// The first rejection uses mDuelRejectFirstTimeEventID and every later one
		// mDuelRejectEventID; the flag lives on this component instance.
		int rejectEventID = mDuelRejectEventID;
		if(mvRejectedFirstTime){
			mvRejectedFirstTime = false;
			rejectEventID = mDuelRejectFirstTimeEventID;
		}
		
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		yield return null;
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		
		Persistence.GetEvent(rejectEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(RejectEventCallback), null);
	}
	
	public void SetSilent(MessageInfo.MessageParameters parameters)
	{
		// With no parameters the callback runs and no zone changes.
		if(parameters.mParameters == null || parameters.mParameters.Length == 0){
			parameters.mCallback();
			return;
		}
		
		// "0" shows "Traficante Silencioso_5" and hides "Traficante Silencioso_Bailando5"; any
		// other value, e.g. "1", does the reverse. Status and visibility are switched together.
		if(parameters.mParameters[0] == "0"){
			IZonesManager.SetZoneStatus("Traficante Silencioso_Bailando5", false);
			IZonesManager.SetZoneStatus("Traficante Silencioso_5", true);
			IZonesManager.SetZoneVisibility("Traficante Silencioso_Bailando5", false);
			IZonesManager.SetZoneVisibility("Traficante Silencioso_5", true);
		}else{
			IZonesManager.SetZoneStatus("Traficante Silencioso_Bailando5", true);
			IZonesManager.SetZoneStatus("Traficante Silencioso_5", false);
			IZonesManager.SetZoneVisibility("Traficante Silencioso_Bailando5", true);
			IZonesManager.SetZoneVisibility("Traficante Silencioso_5", false);
		}
		
		parameters.mCallback();
	}
}
