/*
 * Forwards a click as a Unity message. Execute calls the method named mMessageString on
 * mTargetTransform, passing this button's transform and the mMessageData string in a MessageData.
 * SetVisible and SetRenderers show or hide the button.
 */
using UnityEngine;

public class RegularButton : MenuButton {

    public class MessageData
    {
        public Transform mT;
        public string mData;
        public MessageData(Transform t, string data)
        {
            mT = t;
            mData = data;
        }
    }

    public Transform    mTargetTransform;
    public Renderer     mExtraRenderer;

    public string mMessageString;
    public string mMessageData;

    public RegularButton()
    {
        mMessageString = string.Empty;
        mMessageData = string.Empty;
    }

    public override void Execute()
    {
        // SendMessage uses its default options, which require a receiver for the named method.
        mTargetTransform.SendMessage(mMessageString, new MessageData(transform, mMessageData));
    }

    /// <summary>
    /// Affects only this object's renderer and collider plus mExtraRenderer; children are not
    /// touched.
    /// </summary>
    public void SetVisible(bool state)
    {
        if (GetComponent<Renderer>() != null) 
            GetComponent<Renderer>().enabled = state;
        if (GetComponent<Collider>() != null) 
            GetComponent<Collider>().enabled = state;
        if (mExtraRenderer != null) 
            mExtraRenderer.enabled = state;
    }

    /// <summary>
    /// Toggles every renderer under this object, including its own, but leaves colliders as they
    /// are.
    /// </summary>
    public void SetRenderers(bool state)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i) 
            renderers[i].enabled = state;
    }
}
