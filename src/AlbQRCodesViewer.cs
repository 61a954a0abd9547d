/*
 * Builds a full-screen QR code panel from the "AlbQRCodesViewer" prefab. CreateQRCodeView
 * instantiates it under the main canvas, stretches it to its anchors and calls Init. Init shows
 * the card name, a QR image and description for one entry, and localized body text. Clicking the
 * panel destroys it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class AlbQRCodesViewer : MonoBehaviour
{
    public struct AlbQRCodeInfo
    {
        public string qrcode_text;
        public string description;

        public AlbQRCodeInfo(string text, string description)
        {
            qrcode_text = text;
            this.description = description;
        }
    }

    public TextMeshProUGUI ContentText;
    public Text Title;
    public Text Description;
    public Image QRCode;

    public static AlbQRCodesViewer CreateQRCodeView(string cardName, List<AlbQRCodeInfo> infos, Style pSyle, int selectedIndex = 0)
    {
        var go = GameObject.Instantiate(
            Resources.Load<GameObject>("AlbQRCodesViewer"));
        go.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RectTransform rect = go.GetComponent<RectTransform>();
        // Zero offsets make the rect match its anchors; the scale is reset because SetParent keeps
        // world scale by default.
        rect.offsetMax = rect.offsetMin = Vector2.zero;
        rect.localScale = Vector3.one;
        var viewer = go.GetComponent<AlbQRCodesViewer>();
        viewer.Init(cardName, infos, pSyle, selectedIndex);

        return viewer;
    }

    public int currentIndex;

    private void Init(string cardName, List<AlbQRCodeInfo> infos, Style pSyle, int selectedIndex)
    {
        Title.text = cardName;
        // selectedIndex must lie within infos, or the indexing throws; the QR sprite is generated
        // with Color.white and Color.black at size 512.
        QRCode.sprite = Utils.StringToQRCode(infos[selectedIndex].qrcode_text, Color.white, Color.black,512);
        Description.text = infos[selectedIndex].description;
        ContentText.SetText(LanguageManager.GetValue("AlbQRContent"));


        GetComponent<Button>().onClick.AddListener(
            delegate
            {
                GameObject.Destroy(gameObject);
            });
    }
}
