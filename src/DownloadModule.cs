/*
 * Shows QR codes for the current data node's PDF and GPX links and offers to mail those links to
 * the office address from the configuration. SetData binds a node and fills in the codes, while
 * UnsetData and Deactivate release it. The buttons step through three windows (QR codes,
 * confirmation, result) via DisplayWindows. The confirm button starts SendByMail, whose callback
 * SendMailResult picks the success or failure panel and sets mailSent. UpdateLanguage refreshes
 * the labels from fixed child paths.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Net.Mail;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DownloadModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Set true after a reported success and false after a failure; SetData does not reset it.
    /// </summary>
    public bool mailSent = false;

    public RectTransform QRCodeAndButton_Window;
    public RectTransform validateSend_Window;
    public RectTransform final_Window;
    public RectTransform Success;
    public RectTransform Fail;
    public RectTransform Loader;
    public RectTransform UITouchMask;


    public Image PDF;
    public Image GPX;
    public Text PDFTxt;
    public Text GPXTxt;

    public Image Android;
    public Image iOS;

    public Text ValidateText;
    public Text SendingText;


    public Button mailButton;
    public Button backButton;
    public Button firstValidation;
    public Button validateButton;
    public Button cancelButton;
    public Button finishButton;



    DataNode mCurrentNode;

    // Start is called before the first frame update
    void Start()
    {
        mailButton.onClick.AddListener(delegate () { OnMailButtonClik(); });
        backButton.onClick.AddListener(delegate () { OnBackButtonClik(); });
        firstValidation.onClick.AddListener(delegate () { OnFirstValidationButtonClik(); });
        validateButton.onClick.AddListener(delegate () { OnValidateButtonClik(); });
        cancelButton.onClick.AddListener(delegate () { OnCancelButtonClik(); });
        finishButton.onClick.AddListener(delegate () { OnFinishButtonClik(); });

        // Mailing is offered only when OfficeMail is non-empty and contains an @. Otherwise the
        // first-validation button stays hidden, and the confirm window cannot be reached.
        var enableMail = !string.IsNullOrEmpty(Config.Modules.OfficeMail) && Config.Modules.OfficeMail.Contains("@");
        firstValidation.gameObject.SetActive(enableMail);
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
	{
        UpdateLanguage();
        
        yield return null;
    }

    public void Activate()
    {
        // The configuration can switch the module off; it is enabled by default.
        if(Config.GetModuleActivation("DownloadModule", true))
            gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        mCurrentNode = null;
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        // Mode 0 enables the mail button and mode 1 disables it; any other value leaves it
        // unchanged but still returns true.
        switch (pMode)
        {
            case 0:
                mailButton.interactable = true;
                break;
            case 1:
                mailButton.interactable = false;
                break;
        }

        return true;
    }

    public void UpdateModule()
    {
    }

    public void UnsetData(DataNode pNode)
    {
        // Only the node currently shown is released, so unsetting a different node has no effect.
        if(mCurrentNode == pNode)
            Deactivate();
    }

    public void SetData(DataNode pNode)
    {
        // Activate runs first so the object is enabled while the panels are filled; when neither
        // link is present, Deactivate later clears mCurrentNode again.
        Activate();
        mCurrentNode = pNode;

        // A link counts only when its key exists and its value is non-empty.
        bool exportGPX = mCurrentNode.ContentNode["gpx"] != null && !string.IsNullOrEmpty(mCurrentNode.ContentNode["gpx"].Value);
        bool exportPDF = mCurrentNode.ContentNode["pdf"] != null && !string.IsNullOrEmpty(mCurrentNode.ContentNode["pdf"].Value);

        if( exportGPX | exportPDF)
        {
            // Each entry's parent holds its code and label, so hiding the parent hides the whole
            // entry.
            GPX.transform.parent.gameObject.SetActive(exportGPX);
            PDF.transform.parent.gameObject.SetActive(exportPDF);
            UpdateLanguage();
            if (exportPDF)
            {
                var pdfSprite = Utils.StringToQRCode(pNode.ContentNode["pdf"].Value, Color.white, new Color(0.1f,0.1f,0.1f));
                PDF.sprite = pdfSprite;
            }
            if (exportGPX)
            {
                var gpxSprite = Utils.StringToQRCode(pNode.ContentNode["gpx"].Value, Color.white, new Color(0.1f, 0.1f, 0.1f));
                GPX.sprite = gpxSprite;
            }
        }
        else
			Deactivate();

    }

    void OnMailButtonClik()
    {
        // The mail button opens the QR window; the back button closes all three windows, which
        // also turns off the touch mask.
        DisplayWindows(true, false, false, false, true);
    }

    void OnBackButtonClik()
    {
        DisplayWindows(false, false, false, false, true);
    }

    void OnFirstValidationButtonClik()
    {
        DisplayWindows(false, true, false, false, true);
    }

    void OnValidateButtonClik()
    {
        // The confirm window stays up with the loader on, which hides the confirm button and text
        // and shows the sending text until SendMailResult switches to the result window.
        DisplayWindows(false, true, false, true, true);

        SendByMail();
    }

    void OnCancelButtonClik()
    {
        DisplayWindows(true, false, false, false, true);
        // Stops every coroutine on this component, including a pending SendByMail_Coroutine.
        StopAllCoroutines();
    }

    void OnFinishButtonClik()
    {
        DisplayWindows(true, false, false, false, true);
    }

    /// <summary>
    /// pSuccess chooses which of Success and Fail is visible, so exactly one of them is active. The
    /// touch mask is on whenever any of the three windows is shown, and pLoader swaps the confirm
    /// button and text for the sending text.
    /// </summary>
    void DisplayWindows(bool pFirst, bool pValidate, bool pFinal, bool pLoader = false, bool pSuccess = true)
    {
        QRCodeAndButton_Window.gameObject.SetActive(pFirst);
        validateSend_Window.gameObject.SetActive(pValidate);
        final_Window.gameObject.SetActive(pFinal);
        Loader.gameObject.SetActive(pLoader);
        Success.gameObject.SetActive(pSuccess);
        Fail.gameObject.SetActive(!pSuccess);
        UITouchMask.gameObject.SetActive(pFirst | pValidate | pFinal);

        validateButton.gameObject.SetActive(!pLoader);
        ValidateText.gameObject.SetActive(!pLoader);
        SendingText.gameObject.SetActive(pLoader);
    }

    public void SendByMail()
	{
        if (mCurrentNode != null)
            StartCoroutine(SendByMail_Coroutine(mCurrentNode.Url));
        else
            DisplayWindows(false, false, true, false, false);
    }

    void SendMailResult(bool error)
    {
        if (!error)
        {
            DisplayWindows(false, false, true, false, true);
            mailSent = true;
        }
		else
		{
            DisplayWindows(false, false, true, false, false);
            mailSent = false;
        }
    }

    /// <summary>
    /// Unlike SetData, these checks accept an empty value, so an empty entry still adds its text.
    /// The body is the PDF value, then a newline and the GPX value: "A" and "B" give "A\nB", and a
    /// GPX-only node gives "\nB".
    /// </summary>
    IEnumerator SendByMail_Coroutine(string url)
    {
        bool exportGPX = mCurrentNode.ContentNode["gpx"] != null;
        bool exportPDF = mCurrentNode.ContentNode["pdf"] != null;
        string exportedContent = "";
        if (exportGPX | exportPDF)
        {
            GPX.transform.parent.gameObject.SetActive(exportGPX);
            PDF.transform.parent.gameObject.SetActive(exportPDF);

            if (exportPDF)
            {
                exportedContent += mCurrentNode.ContentNode["pdf"].Value;
            }
            if (exportGPX)
            {
                exportedContent += "\n" + mCurrentNode.ContentNode["gpx"].Value;
            }
        }
        // The node name is the subject, and SendMailResult receives the outcome. The statistic is
        // recorded as soon as the send is requested, whatever its result.
        SendMail.Send(Config.Modules.OfficeMail, mCurrentNode.Name, exportedContent, SendMailResult);
        if(BaseApplication.GetModule<StatisticModule>(out var stat))
        {
            stat.RegisterMail(mCurrentNode.Url);
        }
        yield return null;
    }

    public void UpdateLanguage()
    {
        // Each label is looked up by its path under this object and skipped when absent; PDFTxt
        // and GPXTxt are set directly, so both must be assigned.
        var btn = transform.Find("MailButton/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Download");

        btn = transform.Find("ValidateSend_Window/Title (1)/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Title");

        btn = transform.Find("ValidateSend_Window/ValidateButton/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Valid");

        btn = transform.Find("ValidateSend_Window/CancelButton/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Cancel");

        btn = transform.Find("ValidateSend_Window/ValidateText");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Message1");

        btn = transform.Find("ValidateSend_Window/SendingText");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Message2");

        btn = transform.Find("Final_Window/Title (2)/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Title");

        btn = transform.Find("Final_Window/Success/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Success");

        btn = transform.Find("Final_Window/Fail/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Fail");

        btn = transform.Find("QRCodeAndButton_Window/Title/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Download");

        btn = transform.Find("QRCodeAndButton_Window/FirstValidation/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Send");

        btn = transform.Find("QRCodeAndButton_Window/BackButton/Text");
		if (btn != null)
			btn.GetComponent<Text>().text = LanguageManager.GetValue("Mail_Back");

        PDFTxt.text = LanguageManager.GetValue("Download_PDF");
        GPXTxt.text = LanguageManager.GetValue("Download_GPX");
    }
}
