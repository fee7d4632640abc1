/*
 * Holds the bug-report input field and, on request, sends its text through mono_gmail and then
 * closes the report and settings panels.
 */
using UnityEngine;
using UnityEngine.UI;


public class ReportBug : MonoBehaviour {

    public static ReportBug instance;

    public InputField inputfield;


    private void Awake() {
        if (instance != null) { Debug.Log("More than one instance of ReportBug found!"); }
        instance = this;
    }


    public void SendEmailAndClose() { //no coroutines used, process everything inside the mono_gmail and call it from the button
        mono_gmail.instance.SendEmail();

        // If SendEmail throws, these two calls are skipped and both panels stay open.
        HomeManager.instance.HideReportBugPanel();
        HomeManager.instance.HideSettingsPanel();

    }


}
