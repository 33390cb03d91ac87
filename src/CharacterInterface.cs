using UnityEngine;

/// <summary>
/// Anything that can speak a line: the player, NPCs and cinematic puppets.
/// </summary>
public interface CharacterInterface
{
	string GetName();
	Vector3 GetTopPosition();
	Transform GetEyeTransform();
	AudioSource GetAudioSource();
	Color GetTextColor();
	BodyExpression Speak(AudioClipInterface clip, FacialExpression.Expressions expression);
	void CancelSpeak();
}
