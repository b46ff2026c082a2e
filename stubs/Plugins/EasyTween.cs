// Stand-in for EasyTween and UITween (Asset Store UI open/close animation): the open/close state, applied at once.
using UnityEngine;

namespace UITween
{
    [System.Serializable]
    public class AnimationParts
    {
        public enum State { OPEN, CLOSE }
        public State ObjectState = State.CLOSE;
    }
}

public class EasyTween : MonoBehaviour
{
    public RectTransform rectTransform;   // the object animated; this object when not set
    public UITween.AnimationParts animationParts = new UITween.AnimationParts();

    public bool IsObjectOpened()
    {
        return animationParts.ObjectState == UITween.AnimationParts.State.OPEN;
    }

    // opening shows the target, closing hides it (the animation itself takes no time here)
    public void OpenCloseObjectAnimation()
    {
        GameObject target = rectTransform != null ? rectTransform.gameObject : gameObject;
        if (IsObjectOpened())
        {
            animationParts.ObjectState = UITween.AnimationParts.State.CLOSE;
            target.SetActive(false);
        }
        else
        {
            animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
            target.SetActive(true);
        }
    }
}
