/*
 * Runs an in-game chat against server scripts under WWWHelper.GameURL. Update starts
 * IRefreshMessages on a timer; it fetches the chat, renders each line into chatText and toggles
 * the error, input and admin-notice panels. ISendMessage posts the typed text and then triggers a
 * refresh. Admins (SaveManager.chatAdmin) and users found in the moder list also run
 * IRefreshOnline, which reloads the online and ban lists every second. It rebuilds realUsers,
 * which the user browser and the ban button share with ParseOnline. The admin tools post disable
 * messages, admin notices, chat clears and bans.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class WindowChat : GUIWindow {
    public GameObject sendButton;
    public GameObject dotButton;
    public GameObject inputObject;
    public GameObject loginButton;
    public GameObject lightAdminObject;

    public GameObject errorObject;
    public GameObject adminObject;

    [Header("Admin")]
    public GameObject adminButtons;
    [Header("Admin")]
    public GameObject moderButtons;

    public GameObject[] pages;

    public InputField input;
    public InputField adminInput;
    public Text chatText;
    public Text errorText;
    public Text adminText;
    public Text onlineText;
    public Text onlineUsersText;
    public Color adminColor;

    int fromLastMessage;
    /// <summary>
    /// Seconds since the last refresh finished; Update starts a new refresh once this exceeds
    /// updateDelay.
    /// </summary>
    float timer;

    /// <summary>
    /// Seconds since the last sent message, used by _SendMessage_ for its 5-second limit.
    /// </summary>
    float messageTimer;

    public string adminName;

    /// <summary>
    /// Frame time spent waiting on the current chat fetch, compared with timeOut.
    /// </summary>
    float outTimer;

    bool refreshFailed;

    int updateDelay = 2;

    /// <summary>
    /// Counts IRefreshOnline passes. Because it starts at 30, the first pass already exceeds 30 and
    /// clears the online list when moderMode is on.
    /// </summary>
    int seconds = 30;
    //Admin

    List<string> realUsers;
    /// <summary>
    /// Index in realUsers of the user shown in currentUserText.
    /// </summary>
    int currentIndex;


    public Text currentUserText;

    string onlineListString;
    string bannedListString;

    /// <summary>
    /// This handle is kept so that only one IRefreshOnline loop runs; OnEnable and ICheckModer stop
    /// the previous loop before starting another.
    /// </summary>
    Coroutine refreshOnline;



    /// <summary>
    /// Seconds a chat fetch may take before IRefreshMessages reports that the server cannot be
    /// reached.
    /// </summary>
    float timeOut = 3f;

    // Use this for initialization
    void Start()
    {
        // Starting at updateDelay means the first frame's delta already pushes the timer past the
        // strict check, so the first refresh starts at once.
        timer = updateDelay;
        // Starting at 5 means the first message is not held back by the rate limit.
        messageTimer = 5f;
    }

    void OnEnable()
    {
        UpdateLogin();

        adminButtons.SetActive(SaveManager.chatAdmin);

        // The moder list is checked again on every enable, since the signed-in user may have
        // changed.
        StartCoroutine(ICheckModer());


        if (SaveManager.chatAdmin)
        {
            if (refreshOnline != null) StopCoroutine(refreshOnline);
            refreshOnline = StartCoroutine(IRefreshOnline());
        }
    }
    void UpdateLogin()
    {
        // The login button is shown only while the player is not authenticated; FixedUpdate calls
        // this again, so the button hides once sign-in completes.
        loginButton.SetActive(!Social.localUser.authenticated);
    }

    public void _LogIn_()
    {
        LeaderboardManager.Instance.Authenticate(() => UpdateLogin());
    }

    void FixedUpdate()
    {
        UpdateLogin();
    }


    [System.Serializable]
    public class Message
    {
        public string nickName;
        public string text;
        public string status;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        messageTimer += Time.deltaTime;

        if (timer > updateDelay)
        {
            // Setting the timer to -5 keeps Update from starting a second refresh while one is
            // running. The running refresh sets it back to 0 when done, so the next refresh starts
            // 2 seconds later; a new one could overlap only if a refresh took longer than 7
            // seconds.
            timer = -5f;
            StartCoroutine(IRefreshMessages());
        }
    }

    public void _ClearOnline_()
    {
        StartCoroutine(IClearOnline());
    }

    IEnumerator IClearOnline()
    {
        WWW www = new WWW(WWWHelper.GameURL + "Chat/clearOnline.php");
        yield return www;
    }

    IEnumerator IRefreshOnline()
    {
        while (true)
        {
            // Each pass takes about one second plus the two requests, so the clear runs roughly
            // every 30 passes.
            seconds++;

            if (seconds > 30 && SaveManager.moderMode)
            {
                seconds = 0;
                StartCoroutine(IClearOnline());
            }


            WWW onlineRequest = new WWW(WWWHelper.GameURL + "Chat/onlineList.txt");
            yield return onlineRequest;

            WWW bannedRequest = new WWW(WWWHelper.GameURL + "Chat/banList.txt");
            yield return bannedRequest;


            // Both lists are stored so that _GetUserFromList_ can re-render them through
            // ParseOnline without another request.
            onlineListString = onlineRequest.text;
            bannedListString = bannedRequest.text;

            ParseOnline();

            yield return new WaitForSeconds(1);

        }


    }



    IEnumerator ICheckModer()
    {

        WWW onlineRequest = new WWW(WWWHelper.GameURL + "Chat/moderList.txt");
        yield return onlineRequest;

        // The moder list holds lines of the form "moder:" plus a user name. A match needs a
        // non-empty user name, and it shows the moder buttons and starts the online loop.
        if (Social.localUser.userName.Length > 0 && onlineRequest.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None).Contains("moder:" + Social.localUser.userName))
        {
            moderButtons.SetActive(true);
            if (refreshOnline != null) StopCoroutine(refreshOnline);
            refreshOnline = StartCoroutine(IRefreshOnline());
        }
    }

    IEnumerator ISendMessage(bool isSupport = false)
    {
        // Rank and name are chosen in order: user, then admin with adminName, then support, which
        // overrides both.
        string nickName = Social.localUser.authenticated ? Social.localUser.userName : "Аноним";

        string rank = "user";

        if (SaveManager.chatAdmin)
        {
            rank = "admin";

            nickName = adminName;
        }

        if(isSupport)
        {
            rank = "support";
            nickName = "support";
        }

      
        // Disallowed characters are stripped first and the rest is URL-escaped, so the text fits
        // in the query string.
        nickName = WWW.EscapeURL(StringToNormal(nickName));


        string message = WWW.EscapeURL(StringToNormal(input.text));

        if (isSupport)
            message = WWW.EscapeURL(StringToNormal(adminInput.text));

        string url = string.Format($"{WWWHelper.GameURL}Chat/send.php?nickName={nickName}&message={message}&rank={rank}");

        if (SaveManager.chatAdmin)
        {
            // Admin messages also carry their color as "#RRGGBBAA", built by ColorToHex.
            url += "&color=" + WWW.EscapeURL(ColorToHex(adminColor));
        }

        WWW sendMessageReq = new WWW(url);

        // The send button is swapped for the dot button while the request is pending, and swapped
        // back after the reply.
        sendButton.SetActive(false);
        dotButton.SetActive(true);

        yield return sendMessageReq;

        // The server replies "banned" to a blocked sender, and an info dialog is shown.
        if (sendMessageReq.text == "banned")
        {
            Windows.GetWindow<WindowDialog>().OpenInfo("Вы заблокированы в этом чате.");
        }

        sendButton.SetActive(true);
        dotButton.SetActive(false);

        if (isSupport)
            adminInput.text = string.Empty;
        else
            input.text = string.Empty;

        StartCoroutine(IRefreshMessages());

        // Resetting this restarts the 5-second limit that _SendMessage_ enforces for non-admins.
        messageTimer = 0;
    }

    string ColorToHex(Color32 color)
    {
        // Each channel becomes two hex digits, so Color32(255, 0, 0, 255) gives "#FF0000FF".
        string hex = "#" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2")+color.a.ToString("X2");
        return hex;
    }
    IEnumerator IRefreshMessages()
    {


        string nickName;

        // Admins, the editor and the user name shown here send an empty nickName, while other
        // players send their name or the anonymous placeholder.
        if (SaveManager.chatAdmin || Application.isEditor || Social.localUser.userName == "(ChatOwner)")
            nickName = string.Empty;
        else
            nickName = Social.localUser.authenticated ? Social.localUser.userName : "Аноним";


        nickName = WWW.EscapeURL(StringToNormal(nickName));

        // These are reset before each fetch because they are fields shared by every run of this
        // coroutine.
        outTimer = 0;
        refreshFailed = false;

        WWW receiveMessagesRequest = new WWW(string.Format($"{WWWHelper.GameURL}Chat/getChat.php?nickName={nickName}&platform={Application.platform}"));



        // Polls the request every frame and adds the frame time. If more than timeOut (3 s)
        // passes, it stops waiting and marks the refresh as failed.
        while (!receiveMessagesRequest.isDone)
        {
            if (outTimer > timeOut)
            {
                refreshFailed = true;
                break;
            }

            outTimer += Time.deltaTime;

            yield return null;
        }



        // The branches are checked in order: timeout, network error, disabled chat, then success.
        // Only success shows the send button and the messages.
        if (refreshFailed)
        {
            errorText.text = "Невозможно подключиться к серверу.";
            adminObject.SetActive(false);
            errorObject.SetActive(true);
            sendButton.SetActive(false);
        }
        else if (receiveMessagesRequest.error != null)
        {
            errorText.text = "Нет подключения к интернету.";

            adminObject.SetActive(false);

            errorObject.SetActive(true);
            sendButton.SetActive(false);
        }
        else if (receiveMessagesRequest.text.StartsWith("DISABLED"))
        {
            // Everything after the DISABLED prefix is shown as the error text, so
            // "DISABLEDmaintenance" shows "maintenance".
            errorText.text = receiveMessagesRequest.text.Substring("DISABLED".Length);
            errorObject.SetActive(true);

            adminObject.SetActive(false);

            chatText.text = string.Empty;

            inputObject.SetActive(false);
        }
        else
        {

            sendButton.SetActive(true);
            errorObject.SetActive(false);
            errorText.text = string.Empty;

            string[] lines = receiveMessagesRequest.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            chatText.text = string.Empty;

           

            foreach (string item in lines)
            {
                // парсимо рядок - якщо довжина більше 2 символів
                if (item.Length > 2)
                {
                    // Lines of two characters or fewer are skipped. Each line is split on ':' as
                    // nick, text and color. Support lines show only the italic text in their
                    // color, while the others show a colored "nick:" prefix before the text.
                    string[] fragments = item.Split(':');
                    if (fragments[0] == "support")
                        chatText.text += "\n\n" + string.Format("<i><color={2}>{1}</color></i>", fragments[0], fragments[1], fragments[2]);
                    else
                        chatText.text += "\n\n" + string.Format("<color={2}>{0}:</color> {1}", fragments[0], fragments[1], fragments[2]);

                }
            }

            chatText.text+="\n";


            // Only authenticated players, or the editor, get the input field.
            inputObject.SetActive(Social.localUser.authenticated || Application.isEditor);

          



            // The admin notice is fetched only after a successful chat fetch, and it is shown when
            // it has more than one character.
            WWW updateAdminMessageRequest = new WWW(WWWHelper.GameURL + "Chat/adminMessage.txt");
            yield return updateAdminMessageRequest;

            if (string.IsNullOrEmpty(updateAdminMessageRequest.error) && updateAdminMessageRequest.text.Length > 1)
            {
                adminObject.SetActive(true);

                adminText.text = updateAdminMessageRequest.text;
            }
            else
            {
                adminObject.SetActive(false);
            }




        }

        // Every branch ends here, so the timer restarts from 0 and Update starts the next refresh
        // after updateDelay.
        timer = 0;


    }

    public void _BanCurrenUser_()
    {
        StartCoroutine(IBanUser(currentUserText.text));
    }

    public void _GetUserFromList_(int dir)
    {
        // An empty or missing user list leaves the selection unchanged.
        if (realUsers == null || realUsers.Count == 0)
        {
            return;
        }

        // The index wraps around: with 3 users, index 2 plus 1 becomes 0, and index 0 minus 1
        // becomes 2.
        currentIndex += dir;

        if (realUsers.Count < currentIndex + 1)
        {
            currentIndex = 0;
        }

        if (currentIndex < 0)
        {
            currentIndex = realUsers.Count - 1;
        }

        currentUserText.text = realUsers[currentIndex];

        // The list is re-rendered so that the highlight moves to the newly selected user.
        ParseOnline();
    }

    void ParseOnline()
    {

        // The online list is '|'-separated entries whose second '_' field is the user name. For
        // "a_Bob|b_Ann|" the loop reads "a_Bob" and "b_Ann" and skips the empty piece after the
        // last '|'.
        string[] lines = onlineListString.Split('|');
        onlineUsersText.text = string.Empty;

        realUsers = new List<string>();
        string[] bannedUsers = bannedListString.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        int realCount = 0;
        for (int i = 0; i < lines.Length - 1; i++)
        {
            string[] fragments = lines[i].Split('_');

            string userName = fragments[1];

            bool banned = bannedUsers.Contains(userName);

            // UNDEFINED, the anonymous name and duplicates are not listed. Each listed user gets a
            // number and a red "(banned)" tag when found in the ban list.
            if (userName != "UNDEFINED" && userName != "Аноним" && !realUsers.Contains(userName))
            {
                realUsers.Add(userName);
                realCount++;

                onlineText.text = string.Format("");

                // The user selected in the browser is drawn in blue.
                if (currentUserText.text == userName)
                {
                    onlineUsersText.text += string.Format($"\n{realCount}. <color=#0067DFFF>{userName}</color>{(banned ? "<color=#B20000FF> (banned)</color>" : string.Empty)}");
                }
                else
                {
                    onlineUsersText.text += string.Format($"\n{realCount}. {userName}{(banned ? "<color=#B20000FF> (banned)</color>" : string.Empty)}");
                }
            }


        }

        // The "online" header with the count is put in front of the list after the loop, once the
        // count is known.
        onlineUsersText.text = onlineUsersText.text.Insert(0, $"Онлайн: {realCount}\n");
        onlineText.text = $"Онлайн: {realCount}";
    }



    public void _ChangePage_(int pageIndex)
    {
        // Only the page at pageIndex stays active; an index outside the range hides every page.
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == pageIndex);
        }
    }

    public void _ClearChat_()
    {
        StartCoroutine(IClearChatFile());
    }

    public void _BanUser_()
    {
        // An empty name only opens an info dialog.
        if (adminInput.text == string.Empty)
        {
            Windows.GetWindow<WindowDialog>().OpenInfo("Введите имя пользователя!");
            return;
        }

        StartCoroutine(IBanUser(adminInput.text));

        adminInput.text = string.Empty;
    }

    // управління
    public void _SetDisableMessage_()
    {
        // The text is URL-escaped before it is put into the request query.
        StartCoroutine(ISetDisableMessage(WWW.EscapeURL(adminInput.text)));
        adminInput.text = string.Empty;
    }

    public void _SetAdminMessage_()
    {
        StartCoroutine(ISetAdminMessage(WWW.EscapeURL(adminInput.text)));
        adminInput.text = string.Empty;
    }

    public IEnumerator ISetDisableMessage(string disableMessage)
    {

        WWW disableRequest = new WWW(WWWHelper.GameURL + "Chat/setDisable.php?message=" + disableMessage);
        yield return disableRequest;
    }

    public IEnumerator ISetAdminMessage(string adminMessage)
    {
        WWW request = new WWW(WWWHelper.GameURL + "Chat/setAdminMessage.php?message=" + adminMessage);
        yield return request;
    }

    public IEnumerator IClearChatFile()
    {
        WWW chatMessages = new WWW(WWWHelper.GameURL + "Chat/clear.php");

        yield return chatMessages;

        Windows.GetWindow<WindowDialog>().OpenInfo("История очищена!");
    }

    public IEnumerator IBanUser(string userName)
    {
        string banURL = WWWHelper.GameURL + "Chat/banUser.php?nickName=" + WWW.EscapeURL(userName);

        WWW banRequest = new WWW(banURL);

        yield return banRequest;

        // The server reply "banned" is reported as a block; any other reply is reported as an
        // unblock.
        if (banRequest.text=="banned")
            Windows.GetWindow<WindowDialog>().OpenInfo($"Пользователь {userName} заблокирован!");
        else
            Windows.GetWindow<WindowDialog>().OpenInfo($"Пользователь {userName} разблокирован!");
    }

    string StringToNormal(string inputString)
    {
        // Removes every character outside the allowed set of Latin letters, the Cyrillic range and
        // extra letters listed here, digits, space and a few punctuation marks.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^a-zA-ZА-я0-9 \\-!?;)(ёЁїЇіІ.'^_,]");
        return regex.Replace(inputString, string.Empty);
    }

    public void _SendMessage_()
    {

        // Texts shorter than two characters are ignored. Non-admins may send only once every 5
        // seconds, measured by messageTimer.
        if (input.text.Length > 1)
        {
            if (messageTimer < 5 && !SaveManager.chatAdmin)
            {
                Windows.GetWindow<WindowDialog>().OpenInfo("Можно отправлять только одно сообщение в 5 сек.");
            }
            else
            {
                StartCoroutine(ISendMessage());
            }
        }
    }

    public void _SendSupportMessage_()
    {
        // Support messages come from adminInput, need at least two characters and are not
        // rate-limited.
        if (adminInput.text.Length > 1)
        {
            StartCoroutine(ISendMessage(true));
        }
    }

    public void _BackToGameplay_()
    {
        Windows.GetWindow<WindowGameplay>().Open();

        // Re-enables bearCollider when leaving the chat and returning to the gameplay window.
        MainController.Instance.bearCollider.SetActive(true);
        Close();
    }
}
