/*
 * Description card for a skill that shows its name, star, attack, health and effect, with a
 * background that is either a centre sprite or an edge sprite that can be mirrored for either
 * side.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SkillDetailDes : MonoBehaviour
{
    [Header("中间背景")]
    public Sprite normalSprite;//中间背景
    [Header("边缘背景")]
    public Sprite edgeSprite;//边缘背景
    [Header("---------")]
    public Image Desbg;
    public Text starLevelText;
    public Text skillName;
    public Text atkText;
    public Text hpText;
    public Text effectText;
    RectTransform _rect;
    /// <summary>
    /// Looks up the RectTransform on first access and caches it.
    /// </summary>
    public RectTransform rect
    {
        get
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();
            return _rect;
        }
    }

    /// <summary>
    /// toward 0 uses the centre sprite and leaves the scale as it was, 1 uses the edge sprite at
    /// normal scale, 2 mirrors the edge sprite horizontally, and any other value changes nothing.
    /// </summary>
    public void SetBg(int toward)
    {
        if (toward == 0)
        {
            Desbg.sprite = normalSprite;
        }
        else if(toward==1)
        {
            Desbg.sprite = edgeSprite;
            Desbg.rectTransform.localScale = Vector3.one;
        }
        else if(toward==2)
        {
            Desbg.sprite = edgeSprite;
            Desbg.rectTransform.localScale = new Vector3(-1, 1, 1);

        }
    }
    public void SetInfo(string name,int star ,double atk,double hp,string effect)
    {
        skillName.text = name;
        starLevelText.text = star.ToString();
        // Numbers are formatted through Utils.GetNumberString with a "0.00" pattern.
        atkText.text = Utils.GetNumberString(atk, string.Format("0.00"));
        effectText.text = effect;
        // hpText is optional; when it is not assigned, the health value is ignored.
        if (hpText !=null)
        {
            hpText.text = Utils.GetNumberString(hp, string.Format("0.00"));
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
