/*
 * Writes game values into the HUD texts and bars, toggles the menu, description and end panels,
 * and fades a full-screen curtain. The fade reports completion through the static FadeEnd flag,
 * which GameManager polls to sequence floor changes. Init pulls the current score, hunger, floor
 * and player status from GameManager and must run after the player exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Static so waiters can poll it without a reference; Fade sets it false and FadeCo sets it
    /// true once the curtain reaches its end alpha.
    /// </summary>
    public static bool FadeEnd = false;

    public Image curtain;
    public Text txt_score;
    public Text txt_hungry;
    public Text txt_floor;
    public GameObject gameOverPanel;
    public GameObject gameclearPanel;

    public Text txt_pHp;
    public Image img_pHp;
    public Image img_currItem;
    public Text txt_atk;
    public GameObject description;
    public GameObject menu;
    public GameObject txt_bestScore;


    public void Init()
    {
        SetScore(GameManager.instance.data.Score);
        SetHungry(GameManager.instance.data.Hungry, GameManager.instance.data.MaxHungry);
        SetFloor(GameManager.instance.Floor);
        SetPlayerHpbar(GameManager.instance.GetPlayer().GetStatus().Hp,
            GameManager.instance.GetPlayer().GetStatus().MaxHp);
        SetAtk(GameManager.instance.GetPlayer().GetStatus().Attack);
    }

    public void Fade(bool fadeOut = true, int maxFrame = 100)
    {
        FadeEnd = false;
        StartCoroutine(FadeCo(fadeOut, maxFrame));
    }
    /// <summary>
    /// Only alpha changes; the colour keeps the curtain's current RGB. The fraction is
    /// frame/maxFrame after each yielded frame, so with the default 100 the alpha moves 0.01 per
    /// frame over 100 frames.
    /// </summary>
    IEnumerator FadeCo(bool fadeOut, int maxFrame)
    {
        Color beginColor = curtain.color;
        Color endColor = curtain.color;
        int frame = 0;

        beginColor.a = fadeOut ? 0 : 1;
        endColor.a = fadeOut ? 1 : 0;

        while (frame != maxFrame)
        {
            yield return null;
            curtain.color = Color.Lerp(beginColor, endColor, (float)(++frame) / maxFrame);
        }
        curtain.color = endColor;
        FadeEnd = true;
    }

    public void SetAtk(int value)
    {
        txt_atk.text = string.Format("공격력: {0}", value);
    }
    public void SetScore(int value)
    {
        txt_score.text = string.Format("점수: {0}", value);
    }
    public void SetHungry(int hungry, int maxHungry)
    {
        txt_hungry.text = string.Format("공복: {0}/{1}", hungry, maxHungry);
    }
    public void SetFloor(int floor)
    {
        txt_floor.text = string.Format("B{0}", floor);
    }
    public void OpenGameOverPanel()
    {
        gameOverPanel.SetActive(true);
    }
    public void OpenGameClearPanel(bool bestScore)
    {
        txt_bestScore.SetActive(bestScore);

        gameclearPanel.SetActive(true);
    }
    public void SetPlayerHpbar(int hp, int maxHp)
    {
        txt_pHp.text = string.Format("{0}/{1}", hp, maxHp);
        // Fill is the HP fraction, for example 30 of 100 gives 0.3.
        img_pHp.fillAmount = (float)hp / maxHp;
    }
    public void SetTrapItem(EquipItem item)
    {
        // A null item hides the icon with zero alpha rather than disabling the Image.
        if (item == null)
        {
            img_currItem.color = new Color(1, 1, 1, 0);
            return;
        }

        img_currItem.sprite = item.GetSprite();
        img_currItem.color = new Color(1, 1, 1, 1);
    }
    public void Btn_Description()
    {
        SoundManager.instance.Play("Click");

        description.SetActive(!description.activeSelf);
    }
    public void Btn_Menu()
    {
        SoundManager.instance.Play("Click");

        menu.SetActive(!menu.activeSelf);
    }
    /// <summary>
    /// The level size is static and survives the scene load, so the title route resets it to 16 by
    /// 16 like Restart.
    /// </summary>
    public void Btn_Title()
    {
        SoundManager.instance.Play("Click");

        LevelGenerator.LEVEL_HEIGHT = 16;
        LevelGenerator.LEVEL_WIDTH = 16;
        SceneManager.LoadScene(0);
    }
}
