/*
 * Puts the given string on the child Text and fires the Animator's "Player" trigger, so each call
 * replays the text animation.
 */
using UnityEngine;
using UnityEngine.UI;
public class HPText : MonoBehaviour
{
    private Animator anim;
    private Text m_Text;

    private void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
        m_Text = transform.Find("Text").GetComponent<Text>();
    }

    public void SetText(string str)
    {
        m_Text.text = str;
        anim.SetTrigger("Player");
    }
}
