/*
 * Signs the player in with Google and then Firebase, reads the game server's base address from
 * Firebase Remote Config, and runs each server request as a coroutine that posts a form. Start
 * leads through the dependency check and the fetch to GetData and DBCheck, which fill dbIp and
 * enable the start button. StartSignIn leads through OnGoogleAuthFinished to a Firebase sign-in
 * that rewires that button to DBConnect. Every request appends a script name to dbIp and sends
 * firebaseUser's ID, or a fixed test UID while isEditor is true. Replies are plain text, with '%'
 * between character records and '|' between fields, and are parsed into scene singletons.
 */
using System.Collections;
using static PlayerAppearanceData;
using static PlayerData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Google;
using Firebase.Auth;
using Firebase.RemoteConfig;
using Firebase;
using System.Collections.Generic;
using System.Threading.Tasks;

//SCRIPT RESPONSIBLE FOR USER AUTHENTICATION AND ACCESSING CADQUEST DATABASE
public class UserAuthentication : MonoBehaviour
{
    /// <summary>
    /// webClientId is copied into the Google sign-in configuration in Awake, so changing it after
    /// Awake has no effect on sign-in.
    /// </summary>
    [Header("Sign In Related")]
    public string webClientId;
    /// <summary>
    /// Base address of the server scripts. GetData overwrites it with the DB_IP Remote Config
    /// value. Every request appends a script name such as Check.php directly to it, so the value
    /// must already end with whatever separator the path needs.
    /// </summary>
    public string dbIp;
    /// <summary>
    /// Single line of user-facing status. Each SetStatusText call replaces the whole text, so only
    /// the latest message is visible.
    /// </summary>
    public Text statusText;
    /// <summary>
    /// Set only by the first Awake. Other classes reach this component through it.
    /// </summary>
    public static UserAuthentication instance;

    /// <summary>
    /// Built once in Awake and handed to GoogleSignIn on every StartSignIn.
    /// </summary>
    private GoogleSignInConfiguration googleSignInConfiguration;
    /// <summary>
    /// Set only when Google sign-in succeeds. GoogleSignOut and FirebaseSignIn treat null as having
    /// no Google user.
    /// </summary>
    private GoogleSignInUser googleSignInUser;
    private FirebaseAuth firebaseAuth;
    /// <summary>
    /// Set when the Firebase credential sign-in succeeds. Every request made outside editor mode
    /// reads its UserId, so it must be set before those requests run.
    /// </summary>
    private FirebaseUser firebaseUser;
    private List<string> statusMessages = new List<string>();

    /// <summary>
    /// Each slot is looked up again by its Canvas path whenever the character list loads. Each
    /// charNdata array holds the last '|'-split record for that slot, with empty fields replaced by
    /// null.
    /// </summary>
    [Header("Characters Related")]
    public CharacterSlot charSlot1;
    public string[] char1data;
    public CharacterSlot charSlot2;
    public string[] char2data;
    public CharacterSlot charSlot3;
    public string[] char3data;
    public CharacterSlot charSlot4;
    public string[] char4data;

    [Header("UI Related")]
    public GameObject actionInProgressPrefab;
    public GameObject errorOccuredPrefab;
    /// <summary>
    /// Reassigned in Start from the Canvas/LogInButton path. Its click listener switches between
    /// StartSignIn and DBConnect as the sign-in state changes.
    /// </summary>
    public Button startButton;
    public Text startButtonText;
    public Button logOutButton;

    /// <summary>
    /// Defaults to true. While true, every request sends a fixed test UID instead of the Firebase
    /// user's ID; SetDevice turns this off.
    /// </summary>
    [Header("Editor")]
    public bool isEditor = true;

    private void Awake()
    {
        // A second instance only logs a message. It does not replace instance and is not
        // destroyed, so the first one stays the shared one.
        if (instance != null)
        {
            Debug.Log("More than one instance of UserAuthentication found!");
        }
        else
        {
            instance = this;
            // Keeps the object alive across scene loads, so firebaseUser, dbIp and the other
            // fields remain available in later scenes.
            DontDestroyOnLoad(this.gameObject);
        }

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The ID token is requested because OnGoogleAuthFinished exchanges it for a Firebase
        // credential.
        googleSignInConfiguration = new GoogleSignInConfiguration
        {
            WebClientId = webClientId,
            RequestIdToken = true,
            RequestEmail = true
        };

        // A stored 0 turns music off, and any other stored value turns it on. A missing key also
        // leaves music on, but the log in that branch prints 0, which is what GetInt returns for
        // an absent key.
        if (PlayerPrefs.HasKey("music"))
        {
            if (PlayerPrefs.GetInt("music") == 0)
            {
                AudioManager.backgroundMusicIsOn = false;
                Debug.Log("playerpref music is " + PlayerPrefs.GetInt("music"));
            }
            else
            {
                AudioManager.backgroundMusicIsOn = true;
                Debug.Log("playerpref music is " + PlayerPrefs.GetInt("music"));
            }
        }
        else
        {
            AudioManager.backgroundMusicIsOn = true;
            Debug.Log("playerpref music is " + PlayerPrefs.GetInt("music"));
        }

        // Sound effects follow the same rule: only a stored 0 disables them, and a missing key
        // leaves them on.
        if (PlayerPrefs.HasKey("sfx"))
        {
            if(PlayerPrefs.GetInt("sfx") == 0)
            {
                AudioManager.soundEffectsIsOn = false;
                Debug.Log("playerpref sfx is " + PlayerPrefs.GetInt("sfx"));
            }
            else
            {
                AudioManager.soundEffectsIsOn = true;
                Debug.Log("playerpref sfx is " + PlayerPrefs.GetInt("sfx"));
            }
        }
        else
        {
            AudioManager.soundEffectsIsOn = true;
            Debug.Log("playerpref sfx is " + PlayerPrefs.GetInt("sfx"));
        }
    }

    private void Start()
    {
        // Finds the button by its hierarchy path and replaces any inspector value, so the scene
        // must contain Canvas/LogInButton with a Button on it.
        startButton = GameObject.Find("Canvas/LogInButton").GetComponent<Button>();
        // The start button stays disabled from here until Remote Config has been fetched and
        // GetData enables it.
        CheckFirebaseDependencies();
    }

//  METHODS RELATED TO USER AUTHENTICATION........................
    public void SetStatusText(string statusMessage)
    {
        // Also called from task continuations. Those run on the captured synchronization context,
        // so this UI write happens on the main thread.
        statusText.text = statusMessage;
    }

    public void StartSignIn()
    {
        // Disabled so a second tap cannot start another sign-in. OnGoogleAuthFinished enables it
        // again after a Google failure or after Firebase sign-in succeeds.
        startButton.interactable = false;
        AudioManager.instance.Play("Click1");
        // The shared configuration is assigned before every sign-in and its flags are set again,
        // with UseGameSignIn off and the ID token and email requested.
        GoogleSignIn.Configuration = googleSignInConfiguration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestIdToken = true;
        GoogleSignIn.Configuration.RequestEmail = true;
        // The continuation is scheduled on the current synchronization context so
        // OnGoogleAuthFinished can touch Unity UI. The status text below is set immediately,
        // before sign-in finishes.
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnGoogleAuthFinished, TaskScheduler.FromCurrentSynchronizationContext());
        SetStatusText("Signing In...");
    }

    public void GoogleSignOut()
    {
        // Checks only the cached Google user. The field is not cleared by sign-out, so a later
        // call takes this branch again.
        if(googleSignInUser != null)
        {
            GoogleSignIn.DefaultInstance.SignOut();
            logOutButton.interactable = false;

            // Rewires the start button back to StartSignIn, undoing the switch to DBConnect made
            // after a successful Firebase sign-in.
            startButton.onClick.RemoveAllListeners();
            startButton.onClick.AddListener(() => StartSignIn());
            startButtonText.text = "Log In";

            Debug.Log("Google Sign Out Called.");
            SetStatusText("Logged Out");
        }
        else
        {
            SetStatusText("Not Signed In");
        }
    }

    public void FirebaseSignOut()
    {
        // Tests only whether a FirebaseAuth object was ever obtained, not whether a user is
        // currently signed in to it.
        if(firebaseAuth == null)
        {
            Debug.Log("No Firebase User Signed In.");
            SetStatusText("Not Logged In");
        }
        else
        {
            firebaseAuth.SignOut();
            Debug.Log("Firebase User Signed Out Succesfully.");
            SetStatusText("Logged Out");
        }
    }

    /// <summary>
    /// Repeats the Firebase half of sign-in using the cached Google ID token. Unlike the same path
    /// in OnGoogleAuthFinished, it leaves the buttons unchanged and only sets firebaseUser and the
    /// status text.
    /// </summary>
    public void FirebaseSignIn()
    {
        if(googleSignInUser != null)
        {
            var signInCompleted = new TaskCompletionSource<FirebaseUser>();
            firebaseAuth = FirebaseAuth.DefaultInstance;
            // GetCredential receives the Google ID token and a null access token.
            Credential credential = GoogleAuthProvider.GetCredential(googleSignInUser.IdToken, null);

            // Exactly one of the three branches runs. The continuation runs on the captured
            // context, so SetStatusText can update the UI.
            firebaseAuth.SignInWithCredentialAsync(credential).ContinueWith(authTask =>
            {
                if (authTask.IsFaulted)
                {
                    signInCompleted.SetException(authTask.Exception);
                    Debug.Log("Firebase Sign In Faulted. Error: " + authTask.Exception);
                    SetStatusText("Failed to Log In");
                    return;
                }
                else if (authTask.IsCanceled)
                {
                    signInCompleted.SetCanceled();
                    Debug.Log("Firebase Sign In Canceled.");
                    SetStatusText("Failed to Log In");
                    return;
                }
                else
                {
                    signInCompleted.SetResult(authTask.Result);
                    firebaseUser = authTask.Result;
                    Debug.Log("Firebase Sign In Completed Successfully.");
                    SetStatusText("Logging In...");
                    Debug.Log("User Name: " + firebaseUser.DisplayName + " |  Firebase UserID: " + firebaseUser.UserId);
                    SetStatusText("Logging In...");

                    return;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            Debug.Log("No Google User Signed In.");
            SetStatusText("Could not log in");
        }
    }

    /// <summary>
    /// These three display methods read FirebaseAuth.CurrentUser rather than the cached
    /// firebaseUser. They fall back to a "No Firebase User Signed In" message when the auth object
    /// was never obtained or no user is signed in.
    /// </summary>
    public void ShowFirebaseUserDisplayName()
    {
        if (firebaseAuth == null || firebaseAuth.CurrentUser == null)
        {
            Debug.Log("No Firebase User Signed In.");
            SetStatusText("No Firebase User Signed In");
        }
        else
        {
            SetStatusText("Firebase User DisplayName: " + firebaseAuth.CurrentUser.DisplayName);
        }
    }

    public void ShowFirebaseUserID()
    {
        if (firebaseAuth == null || firebaseAuth.CurrentUser == null)
        {
            Debug.Log("No Firebase User Signed In.");
            SetStatusText("No Firebase User Signed In");
        }
        else
        {
            SetStatusText("Firebase UserID: " + firebaseAuth.CurrentUser.UserId);
        }
    }

    public void ShowFirebaseUserEmail()
    {
        if (firebaseAuth == null || firebaseAuth.CurrentUser == null)
        {
            Debug.Log("No Firebase User Signed In.");
            SetStatusText("No Firebase User Signed In");
        }
        else
        {
            SetStatusText("Firebase User Email: " + firebaseAuth.CurrentUser.Email);
        }
    }

//  METHODS RELATED TO RETRIEVING/LOADING/PROCESSING DATA........
    public void CheckFirebaseDependencies()
    {
        // Kept disabled until the fetch path reaches GetData. If the dependency check or the fetch
        // fails, the button stays disabled and only the status text reports it.
        startButton.interactable = false;

        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // Reading task.Result rethrows if the dependency check itself failed, which ends this
            // continuation without setting any status message.
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                // The returned Task is not awaited; FetchComplete runs later on the main context.
                FetchDataAsyncTask();
            }
            else
            {
                Debug.Log("Could not resolve all Firebase dependencies: " + dependencyStatus);
                SetStatusText("Connection error.");
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Registers the in-app default for DB_IP. FetchComplete calls this after activation and before
    /// GetData, so GetData gets the fetched value when one exists and this default otherwise.
    /// </summary>
    public void InitializeRemoteConfig()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();

        defaults.Add("DB_IP", "default local string");
        FirebaseRemoteConfig.SetDefaults(defaults);
        SetStatusText("Retrieving information...");
    }

    public Task FetchDataAsyncTask()
    {
        // A zero cache expiration makes Remote Config fetch from the server on every call instead
        // of reusing cached values.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
        return fetchTask.ContinueWith(FetchComplete, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Runs on the main context after the fetch. Only the completed branch reads DB_IP and starts
    /// the server check. Canceled and faulted fetches mark auth offline in StatusPanel and leave
    /// the start button disabled.
    /// </summary>
    public void FetchComplete(Task fetchTask)
    {
        // IsCompleted is also true for canceled and faulted tasks, so those two states must be
        // tested first or they would fall into the success branch.
        if (fetchTask.IsCanceled)
        {
            SetStatusText("Fetch canceled.");
            Debug.Log("Fetch canceled.");
            StatusPanel.instance.loginStatusText.text = "Auth Offline";
            StatusPanel.instance.loginStatusIcon.color = new Color32(255, 50, 0, 255);
        }
        else if (fetchTask.IsFaulted)
        {
            SetStatusText("Fetch faulted.");
            Debug.Log("Fetch faulted.");
            StatusPanel.instance.loginStatusText.text = "Auth Offline";
            StatusPanel.instance.loginStatusIcon.color = new Color32(255, 50, 0, 255);
        }
        else if (fetchTask.IsCompleted)
        {
            SetStatusText("Fetch completed.");
            Debug.Log("Fetch completed.");
            // Activation must come before GetData so GetValue returns the fetched DB_IP. DBCheck
            // then runs against the fresh dbIp.
            FirebaseRemoteConfig.ActivateFetched();
            InitializeRemoteConfig();
            GetData();
            DBCheck();
        }

        // This second check only logs the fetch status and never touches the UI. On Success it
        // activates the fetched values again.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                Debug.Log("Remote data loaded. Last fetch time was " + info.FetchTime);

                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed because of error.");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                    case FetchFailureReason.Invalid:
                        Debug.Log("Fetch invalid.");
                        break;
                }
                break;

            case LastFetchStatus.Pending:
                Debug.Log("Latest fetch call is still pending.");
                break;
        }
    }

    /// <summary>
    /// Besides reading dbIp, it enables the start button and marks auth online. AttemptDBConnection
    /// calls it again before building its request URLs.
    /// </summary>
    public void GetData()
    {
        // StringValue yields the default registered in InitializeRemoteConfig when no remote value
        // exists.
        dbIp = FirebaseRemoteConfig.GetValue("DB_IP").StringValue;
        startButton.interactable = true;
        SetStatusText("Ready");

        StatusPanel.instance.loginStatusText.text = "Auth Online";
        StatusPanel.instance.loginStatusIcon.color = new Color32(50, 255, 0, 255);
    }

    /// <summary>
    /// Continuation of Google sign-in on the main context. Failures re-enable the button labeled
    /// Retry, and success chains straight into the Firebase credential sign-in.
    /// </summary>
    public void OnGoogleAuthFinished(Task<GoogleSignInUser> task)
    {
        if (task.IsFaulted)
        {
            // Only the first inner exception is examined and cast to SignInException, and its
            // Status and Message are logged. A first inner exception of any other type makes the
            // cast throw.
            using (IEnumerator<System.Exception> enumerator = task.Exception.InnerExceptions.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    GoogleSignIn.SignInException error = (GoogleSignIn.SignInException)enumerator.Current;
                    Debug.Log("Google Sign In Faulted. Error: " + error.Status + " " + error.Message);
                    SetStatusText("Failed to Sign In with Google.");
                    startButton.interactable = true;
                    startButtonText.text = "Retry";
                }
                else
                {
                    Debug.Log("Google Sign In Faulted Unexpectedly. Exception: " + task.Exception);
                    SetStatusText("Failed to Sign In with Google.");
                    startButton.interactable = true;
                    startButtonText.text = "Retry";
                }
            }
        }
        else if (task.IsCanceled)
        {
            Debug.Log("Google Sign In Canceled.");
            SetStatusText("Google Sign In Canceled.");
            startButton.interactable = true;
            startButtonText.text = "Retry";
        }
        else
        {
            // Cached for GoogleSignOut and FirebaseSignIn, which treat null as signed out.
            googleSignInUser = task.Result;
            Debug.Log("Google Sign In Completed Successfully");
            Debug.Log("User Name: " + googleSignInUser.DisplayName + " | User Email: " + googleSignInUser.Email);
            SetStatusText("Signed In");

            var signInCompleted = new TaskCompletionSource<FirebaseUser>();
            firebaseAuth = FirebaseAuth.DefaultInstance;
            // Uses the ID token requested through RequestIdToken in Awake.
            Credential credential = GoogleAuthProvider.GetCredential(task.Result.IdToken, null);

            firebaseAuth.SignInWithCredentialAsync(credential).ContinueWith(authTask =>
            {
                // On a faulted or canceled Firebase sign-in only the status text changes; the
                // start button stays disabled from StartSignIn.
                if (authTask.IsFaulted)
                {
                    signInCompleted.SetException(authTask.Exception);
                    Debug.Log("Firebase Sign In Faulted. Error: " + authTask.Exception);
                    SetStatusText("Firebase Sign In Faulted. Error: " + authTask.Exception);
                    return;
                }
                else if (authTask.IsCanceled)
                {
                    signInCompleted.SetCanceled();
                    Debug.Log("Firebase Sign In Canceled.");
                    SetStatusText("Firebase Sign In Canceled.");
                    return;
                }
                else
                {
                    signInCompleted.SetResult(authTask.Result);
                    firebaseUser = authTask.Result;
                    Debug.Log("Firebase Sign In Completed Successfully.");
                    Debug.Log("User Name: " + firebaseUser.DisplayName + " |  Firebase UserID: " + firebaseUser.UserId);
                    SetStatusText("Logged In");

                    // After success the log-out button is enabled and the start button's listeners
                    // are replaced, so the next tap calls DBConnect instead of StartSignIn.
                    logOutButton.interactable = true;
                    startButton.onClick.RemoveAllListeners();
                    startButton.onClick.AddListener(() => DBConnect());
                    startButtonText.text = "Start";
                    startButton.interactable = true;

                    return;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Server reachability probe, started from FetchComplete once dbIp is known. The result only
    /// changes the game status line in StatusPanel.
    /// </summary>
    public void DBCheck()
    {
        StartCoroutine(AttemptDBCheck());
    }
    public IEnumerator AttemptDBCheck()
    {
        WWWForm DBCheckForm = new WWWForm();
        DBCheckForm.AddField("Access", "Access_password");

        WWW DBCheckwww = new WWW(dbIp + "Check.php", DBCheckForm);
        yield return DBCheckwww;

        // Only an exact reply of 0 counts as online. An empty reply from a failed request, or any
        // other text, shows offline.
        if (DBCheckwww.text == "0")
        {
            StatusPanel.instance.gameStatusText.text = "Game Online";
            StatusPanel.instance.gameStatusImage.color = new Color32(50, 255, 0, 255);
        }
        else
        {
            StatusPanel.instance.gameStatusText.text = "Game Offline";
            StatusPanel.instance.gameStatusImage.color = new Color32(255, 50, 0, 255);
        }
    }

    /// <summary>
    /// Makes two requests in order: a version check, then an account lookup keyed by FirebaseUID.
    /// Only when both succeed does it close the transition into character selection. Every failure
    /// re-enables the button so the player can tap Start again.
    /// </summary>
    public void DBConnect()
    {
        StartCoroutine(AttemptDBConnection());
    }
    public IEnumerator AttemptDBConnection()
    {
        // This local lookup by path shadows the startButton field. Both refer to the same button
        // when the path matches.
        Button startButton = GameObject.Find("Canvas/LogInButton").GetComponent<Button>();
        startButton.interactable = false;

        // Re-reads DB_IP from the active Remote Config values before the URLs are built.
        GetData();

        SetStatusText("Attempting to connect...");
        WWWForm versionCheckForm = new WWWForm();
        versionCheckForm.AddField("Access", "Access_password");
        // The client's version string is sent with the check, and a reply of 0 means it was
        // accepted.
        versionCheckForm.AddField("Version", "v0.1");

        WWW versionWww = new WWW(dbIp + "VersionCheck.php", versionCheckForm);
        yield return versionWww;

        // Reply handling: 0 passes; the exact text "3: Wrong Version" asks the player to update;
        // empty text means the request returned no body; anything else is appended to the error
        // message.
        if (versionWww.text != "0")
        {
            if (versionWww.text == "3: Wrong Version")
            {
                SetStatusText("You are using an older version. Please update the game.");
                startButton.interactable = true;
                yield break;
            }
            else if (versionWww.text == string.Empty)
            {
                SetStatusText("Could not establish connection.");
                startButton.interactable = true;
                yield break;
            }
            else
            {
                SetStatusText("Unexpected connection error." + versionWww.text);
                startButton.interactable = true;
                yield break;
            }
        }
        else
        {
            SetStatusText("Game is up to date.");
        }

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        // Outside editor mode, firebaseUser must already be set by Firebase sign-in. Otherwise
        // reading UserId throws and the coroutine ends with the button still disabled.
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        WWW www = new WWW(dbIp + "DBConnect.php", form);
        yield return www;

        // A reply of 0 (new account) and a reply of 1 (existing account) both lead to the same
        // scene change; the difference is only logged.
        if (www.text == "0")
        {
            Debug.Log("New account successfully added to database.");
            StartCoroutine(Transition.TransitionClose("1. CharacterSelection"));
        }
        else if (www.text == "1")
        {
            Debug.Log("User connected successfully to database.");
            StartCoroutine(Transition.TransitionClose("1. CharacterSelection"));
        }
        else if (www.text == string.Empty)
        {
            Debug.Log("Failed connecting to database.");
            SetStatusText("Failed connecting to server. Try again later.");
            startButton.interactable = true;
        }
        else
        {
            Debug.Log("Failed connecting to database. Error: " + www.text);
            SetStatusText("Connection failed.");
            startButton.interactable = true;
        }
    }

    public void DBCheckUserCharacters()
    {
        StartCoroutine(AttemptCheckUserCharacters());
    }
    /// <summary>
    /// Loads all four character slots for the character selection screen, between TransitionIdle
    /// and TransitionOpen.
    /// </summary>
    public IEnumerator AttemptCheckUserCharacters()
    {
        Transition.TransitionIdle();

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        WWW www = new WWW(dbIp + "UserCharactersCheck.php", form);
        yield return www;

        // The reply must contain at least four '%'-separated records. Otherwise the error popup
        // appears and the transition is opened before the coroutine exits.
        if(www.text == string.Empty || www.text.Split('%').Length < 4)
        {
            Instantiate(errorOccuredPrefab);
            Transition.TransitionOpen();
            yield break;
        }
        string[] allCharDataArray = www.text.Split('%');

        string char1 = allCharDataArray[0];
        string char2 = allCharDataArray[1];
        string char3 = allCharDataArray[2];
        string char4 = allCharDataArray[3];

        // The slots are found by fixed Canvas paths each time, so this must run in a scene that
        // contains Character Panel 1 to 4.
        charSlot1 = GameObject.Find("Canvas/Character Panel 1").GetComponent<CharacterSlot>();
        charSlot2 = GameObject.Find("Canvas/Character Panel 2").GetComponent<CharacterSlot>();
        charSlot3 = GameObject.Find("Canvas/Character Panel 3").GetComponent<CharacterSlot>();
        charSlot4 = GameObject.Find("Canvas/Character Panel 4").GetComponent<CharacterSlot>();

        // A record of 0 or empty text means the slot has no character, and the empty-slot screen
        // is shown.
        if (char1 != "0" && char1 != string.Empty)
        {
            // Fields are split on '|' and empty fields become null, so LoadCharFromDB receives
            // null instead of empty text. The record must have at least 59 fields because index 58
            // is read. For example, "a|b||c" becomes a, b, null, c and fails at the index 4 read.
            char1data = char1.Split('|');
            for (int i = 0; i < char1data.Length; i++)
            {
                if (char1data[i] == string.Empty)
                {
                    char1data[i] = null;
                }
            }
            // Only fields 1, 4 to 12, 24, 25, 57 and 58 are passed to the slot; the whole record
            // stays in char1data.
            charSlot1.LoadCharFromDB(char1data[1], char1data[4], char1data[5], char1data[6], char1data[7], char1data[8], char1data[9], char1data[10], char1data[11], char1data[12], char1data[24], char1data[25], char1data[57], char1data[58]);
        }
        else
        {
            charSlot1.ShowNoCharScreen();
        }

        // The second, third and fourth records follow the same rules as the first, each going into
        // its own slot and array.
        if (char2 != "0" && char2 !=  string.Empty)
        {
            char2data = char2.Split('|');
            for (int i = 0; i < char2data.Length; i++)
            {
                if (char2data[i] == string.Empty)
                {
                    char2data[i] = null;
                }
            }
            charSlot2.LoadCharFromDB(char2data[1], char2data[4], char2data[5], char2data[6], char2data[7], char2data[8], char2data[9], char2data[10], char2data[11], char2data[12], char2data[24], char2data[25], char2data[57], char2data[58]);
        }
        else
        {
            charSlot2.ShowNoCharScreen();
        }

        if (char3 != "0" && char3 != string.Empty)
        {
            char3data = char3.Split('|');
            for (int i = 0; i < char3data.Length; i++)
            {
                if (char3data[i] == string.Empty)
                {
                    char3data[i] = null;
                }
            }
            charSlot3.LoadCharFromDB(char3data[1], char3data[4], char3data[5], char3data[6], char3data[7], char3data[8], char3data[9], char3data[10], char3data[11], char3data[12], char3data[24], char3data[25], char3data[57], char3data[58]);
        }
        else
        {
            charSlot3.ShowNoCharScreen();
        }

        if (char4 != "0" && char4 != string.Empty)
        {
            char4data = char4.Split('|');
            for (int i = 0; i < char4data.Length; i++)
            {
                if (char4data[i] == string.Empty)
                {
                    char4data[i] = null;
                }
            }
            charSlot4.LoadCharFromDB(char4data[1], char4data[4], char4data[5], char4data[6], char4data[7], char4data[8], char4data[9], char4data[10], char4data[11], char4data[12], char4data[24], char4data[25], char4data[57], char4data[58]);
        }
        else
        {
            charSlot4.ShowNoCharScreen();
        }

        // Opened only on the success path; the error path above opens it itself before yield
        // break.
        Transition.TransitionOpen();
    }

    /// <summary>
    /// Forwards every argument unchanged to AttemptCharacterCreate as a coroutine on this
    /// component. Many parameters share a type, so callers must keep the declared order.
    /// </summary>
    public void DBCharacterCreate(string _characterName, int _characterOwnerSlot, string _hair_s, string _eyebrows_s, string _eyes_s, string _mouth_s, int _hairColor_i, int _eyebrowColor_i, int _eyeColor_i, int _skinColor_i, int _level, int _experience, int _maxHealth, int _defence, int _strength, int _dexterity, int _wisdom, int _statPoints, int _skillPoints, int _progress, int _lootboxCount, int _crystalCount, int _equippedWeaponID, int _equippedArmorID, int _equippedPotionID, string _ability1String, string _ability2String, string _ability3String, string _ability4String, int _ability1Rank, int _ability2Rank, int _ability3Rank, int _ability4Rank, int _mapStars, string _itemIDs, string _learnedAbilitiesStrings, int _abilityRanks, int _fightsLeft, string _fight1OpponentName, string _fight2OpponentName, string _fight3OpponentName, string _fight4OpponentName, string _fight5OpponentName, string _fight6OpponentName, string _fight1Outcome, string _fight2Outcome, string _fight3Outcome, string _fight4Outcome, string _fight5Outcome, string _fight6Outcome, string _motto, int _totalWins, int _totalLoses, int _equippedHelmetID, int _equippedCapeID)
    {
        StartCoroutine(AttemptCharacterCreate(_characterName, _characterOwnerSlot, _hair_s, _eyebrows_s, _eyes_s, _mouth_s, _hairColor_i, _eyebrowColor_i, _eyeColor_i, _skinColor_i, _level, _experience, _maxHealth, _defence, _strength, _dexterity, _wisdom, _statPoints, _skillPoints, _progress, _lootboxCount, _crystalCount, _equippedWeaponID, _equippedArmorID, _equippedPotionID, _ability1String, _ability2String, _ability3String, _ability4String, _ability1Rank, _ability2Rank, _ability3Rank, _ability4Rank, _mapStars, _itemIDs, _learnedAbilitiesStrings, _abilityRanks, _fightsLeft, _fight1OpponentName, _fight2OpponentName, _fight3OpponentName, _fight4OpponentName, _fight5OpponentName, _fight6OpponentName, _fight1Outcome, _fight2Outcome, _fight3Outcome, _fight4Outcome, _fight5Outcome, _fight6Outcome, _motto, _totalWins, _totalLoses, _equippedHelmetID, _equippedCapeID));
    }
    public IEnumerator AttemptCharacterCreate(string _characterName, int _characterOwnerSlot, string _hair_s, string _eyebrows_s, string _eyes_s, string _mouth_s, int _hairColor_i, int _eyebrowColor_i, int _eyeColor_i, int _skinColor_i, int _level, int _experience, int _maxHealth, int _defence, int _strength, int _dexterity, int _wisdom, int _statPoints, int _skillPoints, int _progress, int _lootboxCount, int _crystalCount, int _equippedWeaponID, int _equippedArmorID, int _equippedPotionID, string _ability1String, string _ability2String, string _ability3String, string _ability4String, int _ability1Rank, int _ability2Rank, int _ability3Rank, int _ability4Rank, int _mapStars, string _itemIDs, string _learnedAbilitiesStrings, int _abilityRanks, int _fightsLeft, string _fight1OpponentName, string _fight2OpponentName, string _fight3OpponentName, string _fight4OpponentName, string _fight5OpponentName, string _fight6OpponentName, string _fight1Outcome, string _fight2Outcome, string _fight3Outcome, string _fight4Outcome, string _fight5Outcome, string _fight6Outcome, string _motto, int _totalWins, int _totalLoses, int _equippedHelmetID, int _equippedCapeID)
    {
        // The progress overlay is destroyed at the end of every reply branch of this coroutine.
        GameObject actionInProgress = Instantiate(actionInProgressPrefab);
        actionInProgress.GetComponent<ActionInProgress>().SetText("Saving ...");

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        form.AddField("CharacterName", _characterName);
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }
        // Each field name is paired with the argument in the same position. Swapping two int
        // arguments would still compile but would send the values under the wrong names.
        form.AddField("CharacterOwnerSlot", _characterOwnerSlot);
        form.AddField("Hair_S", _hair_s);
        form.AddField("Eyebrows_S", _eyebrows_s);
        form.AddField("Eyes_S", _eyes_s);
        form.AddField("Mouth_S", _mouth_s);
        form.AddField("HairColor_I", _hairColor_i);
        form.AddField("EyebrowColor_I", _eyebrowColor_i);
        form.AddField("EyeColor_I", _eyeColor_i);
        form.AddField("SkinColor_I", _skinColor_i);
        form.AddField("Level", _level);
        form.AddField("Experience", _experience);
        form.AddField("MaxHealth", _maxHealth);
        form.AddField("Defence", _defence);
        form.AddField("Strength", _strength);
        form.AddField("Dexterity", _dexterity);
        form.AddField("Wisdom", _wisdom);
        form.AddField("StatPoints", _statPoints);
        form.AddField("SkillPoints", _skillPoints);
        form.AddField("Progress", _progress);
        form.AddField("LootboxCount", _lootboxCount);
        form.AddField("CrystalCount", _crystalCount);
        form.AddField("EquippedWeaponID", _equippedWeaponID);
        form.AddField("EquippedArmorID", _equippedArmorID);
        form.AddField("EquippedPotionID", _equippedPotionID);
        form.AddField("Ability1String", _ability1String);
        form.AddField("Ability2String", _ability2String);
        form.AddField("Ability3String", _ability3String);
        form.AddField("Ability4String", _ability4String);
        form.AddField("Ability1Rank", _ability1Rank);
        form.AddField("Ability2Rank", _ability2Rank);
        form.AddField("Ability3Rank", _ability3Rank);
        form.AddField("Ability4Rank", _ability4Rank);
        form.AddField("MapStars", _mapStars);
        form.AddField("ItemIDs", _itemIDs);
        form.AddField("LearnedAbilitiesStrings", _learnedAbilitiesStrings);
        form.AddField("AbilityRanks", _abilityRanks);
        form.AddField("FightsLeft", _fightsLeft); 
        form.AddField("Fight1OpponentName", _fight1OpponentName); 
        form.AddField("Fight2OpponentName", _fight2OpponentName); 
        form.AddField("Fight3OpponentName", _fight3OpponentName); 
        form.AddField("Fight4OpponentName", _fight4OpponentName); 
        form.AddField("Fight5OpponentName", _fight5OpponentName); 
        form.AddField("Fight6OpponentName", _fight6OpponentName); 
        form.AddField("Fight1Outcome", _fight1Outcome); 
        form.AddField("Fight2Outcome", _fight2Outcome); 
        form.AddField("Fight3Outcome", _fight3Outcome); 
        form.AddField("Fight4Outcome", _fight4Outcome); 
        form.AddField("Fight5Outcome", _fight5Outcome); 
        form.AddField("Fight6Outcome", _fight6Outcome);
        form.AddField("Motto", _motto);
        form.AddField("TotalWins", _totalWins);
        form.AddField("TotalLoses", _totalLoses);
        form.AddField("EquippedHelmetID", _equippedHelmetID);
        form.AddField("EquippedCapeID", _equippedCapeID);

        WWW www = new WWW(dbIp + "CreateCharacter.php", form);
        yield return www;

        // Only the text after the last '|' is used as the result code, and anything before it is
        // ignored. For example, "notice|0" gives 0, and a reply without '|' is used whole.
        string[] results = www.text.Split('|');
        string result = results[results.Length - 1];

        if (result == "0")
        {
            Debug.Log("Character created successfully.");
            StartCoroutine(Transition.TransitionClose("1. CharacterSelection"));
        }
        else if (result == "1")
        {
            // A result of 1 means the name is taken. The name inputs on CharacterCreate are
            // cleared, a red error is shown, and the scene stays as it is.
            CharacterCreate.instance.inputField.text = string.Empty;
            CharacterCreate.instance.nameText.text = string.Empty;
            CharacterCreate.instance.errorText.text = "Name already exists";
            CharacterCreate.instance.errorText.color = Color.red;
        }
        else
        {
            Debug.Log("Character creation failed. Error: " + www.text);

            // Any other result shows the full reply in the error popup.
            GameObject errorOccured = Instantiate(errorOccuredPrefab);
            errorOccured.GetComponent<ErrorOccured>().SetText("Error:" + www.text + ". Try again later.");
        }
        Destroy(actionInProgress);
    }

    public void DBSaveCharacter(int _slotIndex)
    {
        StartCoroutine(AttemptSaveCharacter(_slotIndex));
    }
    /// <summary>
    /// Background save with no overlay; the outcome is only logged. The character ID comes from
    /// GameManager.currentCharacterData[0], so a character must be loaded before this runs.
    /// </summary>
    public IEnumerator AttemptSaveCharacter(int _slotIndex)
    {
        // Values are read from newly created PlayerAppearanceData and PlayerData objects.
        // aData.characterSlot is sent as CharacterOwnerSlot.
        PlayerAppearanceData aData = new PlayerAppearanceData();
        PlayerData data = new PlayerData();

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        form.AddField("CharacterID", GameManager.currentCharacterData[0]);
        form.AddField("CharacterOwnerSlot", aData.characterSlot);
        form.AddField("Level", data.currentLevel);
        form.AddField("Experience", data.currentExperience);
        // The cast drops any fractional part of maxHealth, truncating toward zero; for example,
        // 120.7 is sent as 120.
        form.AddField("MaxHealth", (int)data.maxHealth);
        form.AddField("Defence", data.defence);
        form.AddField("Strength", data.strength);
        form.AddField("Dexterity", data.dexterity);
        form.AddField("Wisdom", data.wisdom);
        form.AddField("StatPoints", data.statPoints);
        form.AddField("SkillPoints", data.skillPoints);
        form.AddField("Progress", data.progress);
        form.AddField("LootboxCount", data.lootboxCount);
        form.AddField("CrystalCount", data.crystalCount);
        form.AddField("EquippedWeaponID", data.equippedWeaponID);
        form.AddField("EquippedArmorID", data.equippedArmorID);
        form.AddField("EquippedPotionID", data.equippedPotionID);
        form.AddField("Ability1String", data.ability1String);
        form.AddField("Ability2String", data.ability2String);
        form.AddField("Ability3String", data.ability3String);
        form.AddField("Ability4String", data.ability4String);
        form.AddField("Ability1Rank", data.ability1Rank);
        form.AddField("Ability2Rank", data.ability2Rank);
        form.AddField("Ability3Rank", data.ability3Rank);
        form.AddField("Ability4Rank", data.ability4Rank);
        // List-like data such as map stars, item IDs and learned abilities is sent as the single
        // strings PlayerData already holds.
        form.AddField("MapStars", data.mapStarsString);
        form.AddField("ItemIDs", data.itemIDsString);
        form.AddField("LearnedAbilitiesStrings", data.learnedAbilitiesStringsString);
        form.AddField("AbilityRanks", data.abilityRanksString);
        form.AddField("FightsLeft", data.fightsLeft);
        form.AddField("CurrentTimer", data.currentTimer);
        form.AddField("Motto", data.motto);
        form.AddField("EquippedHelmetID", data.equippedHelmetID);
        form.AddField("EquippedCapeID", data.equippedCapeID);

        WWW www = new WWW(dbIp + "SaveCharacter.php", form);
        yield return www;
        
        // Only 0 counts as success. A failure is logged and nothing is retried.
        if (www.text == "0")
        {
            Debug.Log("Character saved successfully. " + www.text);
        }
        else
        {
            Debug.Log("Character save failed. Error: " + www.text);
        }
    }

    public void DBSaveAndChangeScene(int _slotIndex, string _sceneName)
    {
        StartCoroutine(AttemptSaveAndChangeScene(_slotIndex, _sceneName));
    }
    /// <summary>
    /// Sends the same save request as AttemptSaveCharacter, but shows a progress overlay and
    /// changes scene only after the server confirms the save with 0.
    /// </summary>
    public IEnumerator AttemptSaveAndChangeScene(int _slotIndex, string _sceneName)
    {
        GameObject actionInProgress = Instantiate(actionInProgressPrefab);
        actionInProgress.GetComponent<ActionInProgress>().SetText("Saving ...");

        PlayerAppearanceData aData = new PlayerAppearanceData();
        PlayerData data = new PlayerData();
        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        form.AddField("CharacterID", GameManager.currentCharacterData[0]);
        form.AddField("CharacterOwnerSlot", aData.characterSlot);
        form.AddField("Level", data.currentLevel);
        form.AddField("Experience", data.currentExperience);
        form.AddField("MaxHealth", (int)data.maxHealth);
        form.AddField("Defence", data.defence);
        form.AddField("Strength", data.strength);
        form.AddField("Dexterity", data.dexterity);
        form.AddField("Wisdom", data.wisdom);
        form.AddField("StatPoints", data.statPoints);
        form.AddField("SkillPoints", data.skillPoints);
        form.AddField("Progress", data.progress);
        form.AddField("LootboxCount", data.lootboxCount);
        form.AddField("CrystalCount", data.crystalCount);
        form.AddField("EquippedWeaponID", data.equippedWeaponID);
        form.AddField("EquippedArmorID", data.equippedArmorID);
        form.AddField("EquippedPotionID", data.equippedPotionID);
        form.AddField("Ability1String", data.ability1String);
        form.AddField("Ability2String", data.ability2String);
        form.AddField("Ability3String", data.ability3String);
        form.AddField("Ability4String", data.ability4String);
        form.AddField("Ability1Rank", data.ability1Rank);
        form.AddField("Ability2Rank", data.ability2Rank);
        form.AddField("Ability3Rank", data.ability3Rank);
        form.AddField("Ability4Rank", data.ability4Rank);
        form.AddField("MapStars", data.mapStarsString);
        form.AddField("ItemIDs", data.itemIDsString);
        form.AddField("LearnedAbilitiesStrings", data.learnedAbilitiesStringsString);
        form.AddField("AbilityRanks", data.abilityRanksString);
        form.AddField("FightsLeft", data.fightsLeft);
        form.AddField("CurrentTimer", data.currentTimer);
        form.AddField("Motto", data.motto);
        form.AddField("EquippedHelmetID", data.equippedHelmetID);
        form.AddField("EquippedCapeID", data.equippedCapeID);

        WWW www = new WWW(dbIp + "SaveCharacter.php", form);
        yield return www;
        
        Debug.Log(www.text);

        if (www.text == "0")
        {
            // Leaving for character selection also destroys the PlayerStats and Timer instance
            // objects before the transition starts.
            if (_sceneName == "1. CharacterSelection")
            {
                Destroy(PlayerStats.instance.gameObject);
                Destroy(Timer.instance.gameObject);
            }
            StartCoroutine(Transition.TransitionClose(_sceneName));
        }
        else
        {
            // On failure the target scene is not entered and its cost is credited: the current
            // Gauntlet level price is added as dust, and for a PvP battle one fight is added to
            // fightsLeft.
            if(_sceneName == "4. Gauntlet")
            {
                Loot.AddDust(GauntletManager.currentLevelPrice);
            }

            if(_sceneName == "5. Battle" && BattleManager.isPvP == true)
            {
                PvPManager.instance.fightsLeft += 1;
            }
            Debug.Log("Character save failed. Error: " + www.text);

            GameObject errorOccured = Instantiate(errorOccuredPrefab);
            errorOccured.GetComponent<ErrorOccured>().SetText("Error:" + www.text + ". Try again later.");
        }
        Destroy(actionInProgress);
    }

    public void DBDeleteCharacter(int _slotIndex)
    {
        StartCoroutine(AttemptDeleteCharacter(_slotIndex));
    }
    /// <summary>
    /// Deletes the character in the given owner slot. On a reply of 0 it reloads all four slots
    /// through DBRefreshUserCharacters, so the freed slot shows as empty.
    /// </summary>
    public IEnumerator AttemptDeleteCharacter(int _slotIndex)
    {
        GameObject actionInProgress = Instantiate(actionInProgressPrefab);
        actionInProgress.GetComponent<ActionInProgress>().SetText("Deleting ...");

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }
        form.AddField("CharacterOwnerSlot", _slotIndex);

        WWW www = new WWW(dbIp + "DeleteCharacter.php", form);
        yield return www;

        if (www.text == "0")
        {
            Debug.Log("Character deleted successfully. " + www.text);
            DBRefreshUserCharacters();
        }
        else
        {
            Debug.Log("Character deletion failed. Error: " + www.text);

            // On failure the generic error popup appears without a custom message.
            Instantiate(errorOccuredPrefab);
        }
        Destroy(actionInProgress);
    }

    public void DBRefreshUserCharacters()
    {
        StartCoroutine(AttemptRefreshUserCharacters());
    }
    /// <summary>
    /// Uses the same parsing as AttemptCheckUserCharacters, but shows a progress overlay instead of
    /// using the transition, so the selection screen can be refreshed while it is visible.
    /// </summary>
    public IEnumerator AttemptRefreshUserCharacters()
    {
        GameObject actionInProgress = Instantiate(actionInProgressPrefab);
        actionInProgress.GetComponent<ActionInProgress>().SetText("Loading ...");

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        WWW www = new WWW(dbIp + "UserCharactersCheck.php", form);
        yield return www;
        // On a short or empty reply the overlay is destroyed here, because the coroutine exits
        // before the final Destroy.
        if (www.text == string.Empty || www.text.Split('%').Length < 4)
        {
            Instantiate(errorOccuredPrefab);
            Destroy(actionInProgress);
            yield break;
        }
        string[] allCharDataArray = www.text.Split('%');

        string char1 = allCharDataArray[0];
        string char2 = allCharDataArray[1];
        string char3 = allCharDataArray[2];
        string char4 = allCharDataArray[3];

        charSlot1 = GameObject.Find("Canvas/Character Panel 1").GetComponent<CharacterSlot>();
        charSlot2 = GameObject.Find("Canvas/Character Panel 2").GetComponent<CharacterSlot>();
        charSlot3 = GameObject.Find("Canvas/Character Panel 3").GetComponent<CharacterSlot>();
        charSlot4 = GameObject.Find("Canvas/Character Panel 4").GetComponent<CharacterSlot>();

        // Slots follow the same rules as in AttemptCheckUserCharacters: 0 or empty means no
        // character; otherwise the record needs at least 59 '|'-separated fields, with empty ones
        // turned into null.
        if (char1 != "0" && char1 != string.Empty)
        {
            char1data = char1.Split('|');
            for (int i = 0; i < char1data.Length; i++)
            {
                if (char1data[i] == string.Empty)
                {
                    char1data[i] = null;
                }
            }
            charSlot1.LoadCharFromDB(char1data[1], char1data[4], char1data[5], char1data[6], char1data[7], char1data[8], char1data[9], char1data[10], char1data[11], char1data[12], char1data[24], char1data[25], char1data[57], char1data[58]);
        }
        else
        {
            charSlot1.ShowNoCharScreen();
        }

        if (char2 != "0" && char2 != string.Empty)
        {
            char2data = char2.Split('|');
            for (int i = 0; i < char2data.Length; i++)
            {
                if (char2data[i] == string.Empty)
                {
                    char2data[i] = null;
                }
            }
            charSlot2.LoadCharFromDB(char2data[1], char2data[4], char2data[5], char2data[6], char2data[7], char2data[8], char2data[9], char2data[10], char2data[11], char2data[12], char2data[24], char2data[25], char2data[57], char2data[58]);
        }
        else
        {
            charSlot2.ShowNoCharScreen();
        }

        if (char3 != "0" && char3 != string.Empty)
        {
            char3data = char3.Split('|');
            for (int i = 0; i < char3data.Length; i++)
            {
                if (char3data[i] == string.Empty)
                {
                    char3data[i] = null;
                }
            }
            charSlot3.LoadCharFromDB(char3data[1], char3data[4], char3data[5], char3data[6], char3data[7], char3data[8], char3data[9], char3data[10], char3data[11], char3data[12], char3data[24], char3data[25], char3data[57], char3data[58]);
        }
        else
        {
            charSlot3.ShowNoCharScreen();
        }

        if (char4 != "0" && char4 != string.Empty)
        {
            char4data = char4.Split('|');
            for (int i = 0; i < char4data.Length; i++)
            {
                if (char4data[i] == string.Empty)
                {
                    char4data[i] = null;
                }
            }
            charSlot4.LoadCharFromDB(char4data[1], char4data[4], char4data[5], char4data[6], char4data[7], char4data[8], char4data[9], char4data[10], char4data[11], char4data[12], char4data[24], char4data[25], char4data[57], char4data[58]);
        }
        else
        {
            charSlot4.ShowNoCharScreen();
        }
        Destroy(actionInProgress);
    }

    public void DBRefreshThisCharacter(int _slotIndex)
    {
        StartCoroutine(AttemptRefreshThisCharacter(_slotIndex));
    }
    /// <summary>
    /// Loads one full character record, passes it through the game's UI singletons, and waits for
    /// opponents and leaderboards before opening the transition.
    /// </summary>
    public IEnumerator AttemptRefreshThisCharacter(int _slotIndex)
    {
        Transition.TransitionIdle();

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }
        form.AddField("CharacterOwnerSlot", _slotIndex);

        WWW www = new WWW(dbIp + "LoadSingleCharacter.php", form);
        yield return www;
        Debug.Log("LoadSingleCharacter returned: " + www.text);
        // Empty text and the replies LSC1 through LSC7 count as failures; any other reply is taken
        // as the character record.
        if (www.text != string.Empty && www.text != "LSC1" && www.text != "LSC2" && www.text != "LSC3" && www.text != "LSC4" && www.text != "LSC5" && www.text != "LSC6" && www.text != "LSC7")
        {
            // The whole '|'-split record becomes the shared current character data. Later code
            // here reads it by index, for example [0] for saves and [1] for match history.
            GameManager.currentCharacterData = www.text.Split('|');

            Inventory.instance.ConvertAndLoadAllData();
            ImportLooks.instance.UpdateItems();
            StatsUI.instance.UpdateAttackDefence();
            StatsUI.instance.UpdateUI();
            Skills.instance.UpdateEquippedAbilities();
            // yield return on the nested coroutines makes this wait for both requests, so the
            // transition opens only after opponents and leaderboards have loaded.
            yield return StartCoroutine(AttemptGetOpponents(Stats.instance.currentLevel));
            yield return StartCoroutine(AttemptUpdateLeaderboards());
            Transition.TransitionOpen();
        }
        else
        {
            Debug.LogWarning("ERROR LOADING CHARACTER - RETRYING...");
            // A failed load immediately starts a new coroutine for the same slot and ends this
            // one. This repeats for as long as the server returns a failure reply, with the
            // transition left idle.
            DBRefreshThisCharacter(_slotIndex);
        }
    }

    public void DBGetOpponents(int _level)
    {
        StartCoroutine (AttemptGetOpponents(_level));
    }
    /// <summary>
    /// Requests opponent options for the given level and stores up to four of them in PvPManager,
    /// with an overlay shown meanwhile.
    /// </summary>
    public IEnumerator AttemptGetOpponents(int _level)
    {
        GameObject actionInProgress = Instantiate(actionInProgressPrefab);
        actionInProgress.GetComponent<ActionInProgress>().SetText("Loading ...");

        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }
        form.AddField("Level", _level);

        WWW www = new WWW(dbIp + "GetOpponents.php", form);
        yield return www;
        Debug.Log("GetOpponents returned: " + www.text);

        string[] allCharDataArray = www.text.Split('%');
        // Fewer than four '%'-separated records counts as failure. The overlay is removed here
        // because the coroutine ends early.
        if (allCharDataArray.Length < 4)
        {
            Instantiate(errorOccuredPrefab);
            Destroy(actionInProgress);
            yield break;
        }

        string option1String = allCharDataArray[0];
        string option2String = allCharDataArray[1];
        string option3String = allCharDataArray[2];
        string option4String = allCharDataArray[3];

        // An empty record leaves that option's previous array in PvPManager unchanged instead of
        // clearing it.
        if(option1String != null && option1String != string.Empty)
        {
            PvPManager.instance.option1StringArray = option1String.Split('|');
        }
        if (option2String != null && option2String != string.Empty)
        {
            PvPManager.instance.option2StringArray = option2String.Split('|');
        }
        if (option3String != null && option3String != string.Empty)
        {
            PvPManager.instance.option3StringArray = option3String.Split('|');
        }
        if (option4String != null && option4String != string.Empty)
        {
            PvPManager.instance.option4StringArray = option4String.Split('|');
        }

        PvPManager.instance.UpdateFightOptions();
        Destroy(actionInProgress);
    }

    public void DBUpdateMatchHistory()
    {
        StartCoroutine(AttemptUpdateMatchHistory());
    }
    /// <summary>
    /// Posts one PvP result that records the outcome for both sides; the reply is only logged.
    /// </summary>
    public IEnumerator AttemptUpdateMatchHistory()
    {
        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        string enemyOutcome = "";
        // Any outcome other than exactly "Victory" gives the opponent Victory. So "Defeat" records
        // the opponent as Victory, and so does any other text.
        if (BattleManager.pvpOutcome == "Victory") { enemyOutcome = "Defeat"; } 
        else { enemyOutcome = "Victory"; }

        form.AddField("CharacterID", GameManager.currentCharacterData[0]);
        form.AddField("CharacterName", GameManager.currentCharacterData[1]);
        form.AddField("FightOutcome", BattleManager.pvpOutcome);
        // The opponent's ID and name come from the first two entries of
        // BattleManager.pvpEnemyStats, mirroring the player's own [0] and [1].
        form.AddField("OpponentCharacterID", BattleManager.pvpEnemyStats[0]);
        form.AddField("OpponentCharacterName", BattleManager.pvpEnemyStats[1]);
        form.AddField("OpponentFightOutcome", enemyOutcome);

        WWW www = new WWW(dbIp + "UpdateMatchHistory.php", form);
        yield return www;

        Debug.Log(www.text);
    }

    public void DBRefreshMatchHistory()
    {
        StartCoroutine(AttemptRefreshMatchHistory());
    }
    /// <summary>
    /// Reloads the last six fights and the win and loss totals, writing each value both to
    /// PvPManager and to the matching index of the current character data.
    /// </summary>
    public IEnumerator AttemptRefreshMatchHistory()
    {
        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }
        form.AddField("CharacterID", GameManager.currentCharacterData[0]);

        WWW www = new WWW(dbIp + "LoadMatchHistory.php", form);
        yield return www;

        Debug.Log(www.text);
        string[] matchHistoryStringArray = www.text.Split('|');
        // A reply with fewer than 14 fields leaves the previous history unchanged and shows no
        // message.
        if (matchHistoryStringArray.Length < 14)
        {
            yield break;
        }

        // Each chained assignment stores the same string in both places: fields 0 to 5 become
        // opponent names at indices 40 to 45, and fields 6 to 11 become outcomes at 46 to 51.
        PvPManager.instance.fight1OpponentName = GameManager.currentCharacterData[40] = matchHistoryStringArray[0];
        PvPManager.instance.fight2OpponentName = GameManager.currentCharacterData[41] = matchHistoryStringArray[1];
        PvPManager.instance.fight3OpponentName = GameManager.currentCharacterData[42] = matchHistoryStringArray[2];
        PvPManager.instance.fight4OpponentName = GameManager.currentCharacterData[43] = matchHistoryStringArray[3];
        PvPManager.instance.fight5OpponentName = GameManager.currentCharacterData[44] = matchHistoryStringArray[4];
        PvPManager.instance.fight6OpponentName = GameManager.currentCharacterData[45] = matchHistoryStringArray[5];
        PvPManager.instance.fight1Outcome = GameManager.currentCharacterData[46] = matchHistoryStringArray[6];
        PvPManager.instance.fight2Outcome = GameManager.currentCharacterData[47] = matchHistoryStringArray[7];
        PvPManager.instance.fight3Outcome = GameManager.currentCharacterData[48] = matchHistoryStringArray[8];
        PvPManager.instance.fight4Outcome = GameManager.currentCharacterData[49] = matchHistoryStringArray[9];
        PvPManager.instance.fight5Outcome = GameManager.currentCharacterData[50] = matchHistoryStringArray[10];
        PvPManager.instance.fight6Outcome = GameManager.currentCharacterData[51] = matchHistoryStringArray[11];
        // Fields 12 and 13 are the win and loss totals, stored at 56 and 57. A non-numeric value
        // makes Convert.ToInt32 throw, which ends the coroutine before UpdateMatchHistory runs.
        GameManager.currentCharacterData[56] = matchHistoryStringArray[12];
        PvPManager.instance.totalWins = System.Convert.ToInt32(GameManager.currentCharacterData[56]);
        GameManager.currentCharacterData[57] = matchHistoryStringArray[13];
        PvPManager.instance.totalLoses = System.Convert.ToInt32(GameManager.currentCharacterData[57]);

        PvPManager.instance.UpdateMatchHistory();
    }

    public void DBUpdateLeaderboards()
    {
        StartCoroutine(AttemptUpdateLeaderboards());
    }
    public IEnumerator AttemptUpdateLeaderboards()
    {
        WWWForm form = new WWWForm();
        form.AddField("Access", "Access_password");
        if (isEditor)
        {
            form.AddField("FirebaseUID", "Editor Testing");
        }
        else
        {
            form.AddField("FirebaseUID", firebaseUser.UserId);
        }

        WWW www = new WWW(dbIp + "LoadLeaderboards.php", form);
        yield return www;

        // The reply is split on '|' without any check, so an empty reply still replaces
        // leaderboardsData, with one empty entry.
        PvPManager.instance.leaderboardsData = www.text.Split('|');

        PvPManager.instance.UpdateLeaderboards();
    }

    /// <summary>
    /// Switches all requests to the fixed test UID. SetDevice switches them back to the signed-in
    /// Firebase user's ID.
    /// </summary>
    public void SetEditor() 
    {
        isEditor = true;
        SetStatusText("Editor mode is on.");
    }
    public void SetDevice()
    {
        isEditor = false;
        SetStatusText("Editor mode is off.");
    }
}
