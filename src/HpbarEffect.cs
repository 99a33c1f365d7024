/*
 * Makes a trailing effect bar ease toward the real HP bar's fill each frame, and snaps it once the
 * gap is within 0.01 so the lerp stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpbarEffect : MonoBehaviour
{
    public float speed = 10.0f;
    public Image img_hpbar;
    public Image img_effect;

    private void Update()
    {
        if(img_effect.fillAmount != img_hpbar.fillAmount)
        {
            // With speed 10 at 60 fps, each frame closes about a sixth of the gap.
            img_effect.fillAmount = Mathf.Lerp(img_effect.fillAmount, img_hpbar.fillAmount, speed * Time.deltaTime);
            if(Mathf.Abs(img_hpbar.fillAmount - img_effect.fillAmount) <= 0.01f)
            {
                img_effect.fillAmount = img_hpbar.fillAmount;
            }
        }
    }
}
