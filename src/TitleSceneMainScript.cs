/*
 * Runs the title scene's login flow on shared state in GDataClassScript.Instance. Start removes
 * the nickname dialog when the player is logged in, auto-naming is on, or a "username" is saved in
 * PlayerPrefs. Otherwise it hides the wait UI and slides the dialog toward (0, 80). setUsername
 * checks the typed name before calling loginOrRegister, and onCancel logs in with a generated name
 * instead. updateUI locks the start and reward buttons until login.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSceneMainScript : MonoBehaviour
{
    public GameObject m_waitUI;
    public InputField m_usernameField;
    public GameObject m_dlg;
    public GameObject m_maintenanceUI;
    public GameObject m_updateUI;
    public GameObject m_userNote;
    public GameObject m_loginStopUI;
    public GameObject m_loginCantUI;
    // Start is called before the first frame update
    void Start()
    {
        int lLogined = GDataClassScript.Instance.m_logined;
        if(lLogined == 1)
        {
            // Renaming the mask means later lookups for "UIMaskA" no longer find it, so this
            // branch acts on a given mask only once.
            GameObject tObj = GameObject.Find("UIMaskA");
            if (tObj) 
            {
                tObj.name = "UIMask";
                CameraConMainScript tCameraMain = Camera.main.GetComponent<CameraConMainScript>();
                tCameraMain.sceneShow(false);
                m_waitUI.SetActive(false);
                Destroy(m_dlg);
            }
            GDataClassScript.Instance.updateUI();
        }
        if (GDataClassScript.Instance.m_autoName)
        {
            Destroy(m_dlg);
        }
        else
        {

            string savedName = PlayerPrefs.GetString("username");
            if (savedName == null) savedName = string.Empty;
            if (savedName != null && savedName.Length > 0)
            {
                Destroy(m_dlg);
            }
            else
            {
                m_waitUI.SetActive(false);
                var move = m_dlg.AddComponent<MoveToScriptForUI>();
                move.m_dest = new Vector2(0, 80);
            }
        }
    }

    public void setUsername()
    {
        string v_username = m_usernameField.text;
        if (v_username == null)
        {
            GDataClassScript.Instance.showNote("Nickname cannot be empty");
            return;
        }
        if (v_username == string.Empty)
        {
            GDataClassScript.Instance.showNote("Nickname cannot be empty");
            return;
        }
        // Names of five or fewer characters are rejected, so exactly six passes.
        if (v_username.Length < 6)
        {
            GDataClassScript.Instance.showNote("Nickname must be more than 6 characters");
            return;
        }
        GDataClassScript.Instance.m_username = v_username;
        GDataClassScript.Instance.loginOrRegister();
        // DontRequireReceiver keeps the call from logging an error when nothing on the dialog
        // handles onWait.
        m_dlg.SendMessage("onWait", SendMessageOptions.DontRequireReceiver);
    }
    public void onCancel()
    {
        m_dlg.SetActive(false);
        GDataClassScript.Instance.m_autoName = true;
        // With m_userNumber 42 the name becomes "Player42". Setting m_autoName makes Start drop
        // the dialog on later visits.
        GDataClassScript.Instance.m_username = "Player" + GDataClassScript.Instance.m_userNumber.ToString();
        m_waitUI.SetActive(true);
        GDataClassScript.Instance.loginOrRegister();
    }


    public void updateUI()
    {
        int lLogined = GDataClassScript.Instance.m_logined;
        // While not logged in, any start or reward button present is made non-interactive. Once
        // logged in, the dialog is removed instead.
        if(lLogined == 0)
        {
            GameObject tObj = GameObject.Find("StartGameButton");
            if (tObj)
            {
                Button bt = tObj.GetComponent<Button>();
                bt.interactable = false;
            }
            tObj = GameObject.Find("RewardButton");
            if (tObj)
            {
                Button bt = tObj.GetComponent<Button>();
                bt.interactable = false;
            }
        }
        else
        {
            Destroy(m_dlg);
        }

    }

    public void onShowNote()
    {
        if(m_userNote)
        { 
            m_userNote.SetActive(true);
        }
    }
    public void onHideNote()
    {
        if (m_userNote)
        {
            m_userNote.SetActive(false);
        }
    }
}
