/*
 * Builds the log-in, character selection and character creation scenes in code. Each method makes
 * GameObjects through SceneKit, adds the game's components to them, and binds every button to a
 * lambda that calls a method on a component made in the same method. The log-in scene also builds
 * the ActionInProgress and ErrorOccured prefabs and hands them to UserAuthentication. It then
 * makes the audio, transition, scene loader, FPS and ad objects, while the other two scenes add
 * only their own UI and a transition.
 */
using UnityEngine;
using UnityEngine.UI;

// "0. LogIn", "1. CharacterSelection" and "2. CharacterCreation".
public static partial class Scenes
{
    static void BuildLogIn()
    {
        GameObject canvas = SceneKit.Make("Canvas");
        UserAuthentication auth = SceneKit.Make("UserAuthentication").AddComponent<UserAuthentication>();
        auth.statusText = SceneKit.Label("StatusText", canvas);
        Button logIn = SceneKit.Button("LogInButton", canvas, () => auth.StartSignIn());
        auth.startButtonText = SceneKit.Label("Text", logIn.gameObject, "Log In");
        auth.logOutButton = SceneKit.Button("LogOutButton", canvas, () => auth.GoogleSignOut());
        // The log-out button starts non-interactable, so it cannot be pressed at first; auth keeps
        // the reference to change that later.
        auth.logOutButton.interactable = false;
        SceneKit.Button("EditorButton", canvas, () => auth.SetEditor());
        SceneKit.Button("DeviceButton", canvas, () => auth.SetDevice());

        GameObject progress = EngineLoop.Prefab("ActionInProgress");
        ActionInProgress inProgress = SceneKit.Fill(progress.AddComponent<ActionInProgress>());
        // errorPanel is read only after Fill has run on the new component, and the panel is
        // switched off before the prefab is handed to auth.
        inProgress.errorPanel.SetActive(false);
        auth.actionInProgressPrefab = progress;

        GameObject error = EngineLoop.Prefab("ErrorOccured");
        ErrorOccured errorOccured = SceneKit.Fill(error.AddComponent<ErrorOccured>());
        SceneKit.Button("CloseButton", error, () => errorOccured.Close());
        auth.errorOccuredPrefab = error;

        SceneKit.Fill(SceneKit.Make("StatusPanel", canvas).AddComponent<StatusPanel>());
        MakeAudioManager();
        MakeTransition();
        SceneKit.Make("SceneLoader").AddComponent<SceneLoader>();
        SceneKit.Make("FPSDisplay").AddComponent<FPSDisplay>();
        SceneKit.Make("AdManager").AddComponent<AdManager>();
    }

    static void BuildCharacterSelection()
    {
        GameObject canvas = SceneKit.Make("Canvas");
        SceneKit.Make("CharacterSelect").AddComponent<CharacterSelect>();
        // The slots are numbered 1 to 4, so slotIndex is 1-based.
        for (int i = 1; i <= 4; i++)
        {
            // The name, level and look belong to the character's panel, so an empty slot hides them.
            CharacterSlot slot = SceneKit.Make("Character Panel " + i, canvas).AddComponent<CharacterSlot>();
            slot.characterPanel = SceneKit.Make("characterPanel", slot.gameObject);
            slot.noCharacterPanel = SceneKit.Make("noCharacterPanel", slot.gameObject);
            SceneKit.Fill(slot, slot.characterPanel);
            slot.slotIndex = i;
            slot.characterPanel.SetActive(false);
            slot.noCharacterPanel.SetActive(false);
            // slot is declared inside the loop body, so each lambda captures that iteration's own
            // slot, and every button calls the panel it sits in rather than the last one made.
            SceneKit.Button("ChooseButton", slot.characterPanel, () => slot.ChooseCharacter());
            SceneKit.Button("DeleteButton", slot.characterPanel, () => slot.DeleteCharacter());
            SceneKit.Button("CreateButton", slot.noCharacterPanel, () => slot.CreateCharacter());
        }
        MakeTransition();
    }

    static void BuildCharacterCreation()
    {
        GameObject canvas = SceneKit.Make("Canvas");
        CharacterCreate create = SceneKit.Fill(SceneKit.Make("CharacterCreate", canvas).AddComponent<CharacterCreate>());
        SceneKit.Button("CreateButton", canvas, () => create.Create());
        SceneKit.Button("BackButton", canvas, () => create.Back());
        MakeTransition();
    }
}
