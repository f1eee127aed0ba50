/*
 * Runs a step-by-step tutorial that shows one guide arrow per stage. NextTutorialStage advances
 * the tutorial when it is given the current stage, and FinishTutorial ends it once the player has
 * passed AddCoins. PlayerPrefs keeps a completion count and a finished flag between runs, and
 * analytics events mark the start and finish.
 */
using UnityEngine;
using Firebase.Analytics;

public class TutorialHandler : MonoBehaviour {

    public static TutorialHandler Instance;

    public GameObject Arrow_GoToCoins;
    public GameObject Arrow_AddCoins;
    public GameObject Arrow_GoToVending;
    public GameObject Arrow_BuyPresent;
    public GameObject Arrow_PickUpPresent;
    public GameObject Arrow_CollectPresent;

    public GameObject TutorialParent;

    public bool Tutorial;
    public bool FirstTimeTutorial;

    public enum TutorialStates { GoToCoins, AddCoins, GoToVending, BuyPresent, PickUpPresent, CollectPresent };
    public TutorialStates TutorialState;

    void Awake() {
        Instance = this;

        // TutorialAmount counts completions: at 0 or 1 the tutorial runs, and from 2 onward it is
        // skipped.
        if (PlayerPrefs.GetInt("TutorialAmount", 0) < 2) {
            Tutorial = true;
        }

        // Stays true until a tutorial has been finished once; until then it gates the started
        // event.
        FirstTimeTutorial = PlayerPrefs.GetInt("TutorialFinished", 0) != 1;
    }

    void Start() {
        TutorialParent.SetActive(false);
        CloseAllArrow();
        StartTutorial();
    }


    public void StartTutorial() {
        if (Tutorial) {
            if (PlayerPrefs.GetInt("TutorialAmount", 0) < 2) {
                Debug.Log("Start tutorial");

                TutorialParent.SetActive(true);
                CloseAllArrow();

                TutorialState = TutorialStates.GoToCoins;
                Arrow_GoToCoins.SetActive(true);

                if (FirstTimeTutorial) {
                    FirebaseAnalytics.LogEvent("Gameplay",
                        new Parameter("Tutorial", "Tutorial started")
                    );
                }
            }
        }
    }

    public void FinishTutorial() {
        if (Tutorial) {
                // Relies on enum order: a finish is accepted only from GoToVending onward.
                if (TutorialState > TutorialStates.AddCoins) {
                    Tutorial = false;
                    FirstTimeTutorial = false;
                    TutorialParent.SetActive(false);
                    Debug.Log("Finished tutorial!");
                    // On the first finish the count goes from 0 to 1 and the tutorial still runs
                    // on the next launch; after the second finish it is 2 and the tutorial stops.
                    PlayerPrefs.SetInt("TutorialAmount", PlayerPrefs.GetInt("TutorialAmount") + 1);
                    PlayerPrefs.SetInt("TutorialFinished", 1);

                // FirstTimeTutorial was cleared a few lines above, so this event is logged on
                // every accepted finish.
                if (!FirstTimeTutorial) {
                    FirebaseAnalytics.LogEvent("Gameplay",
                        new Parameter("Tutorial", "Tutorial finished")
                    );
                }
            }
        }
    }

    public void CloseAllArrow() {
        Arrow_GoToCoins.SetActive(false);
        Arrow_AddCoins.SetActive(false);
        Arrow_GoToVending.SetActive(false);
        Arrow_BuyPresent.SetActive(false);
        Arrow_PickUpPresent.SetActive(false);
        Arrow_CollectPresent.SetActive(false);
    }

    public void NextTutorialStage(TutorialStates State) {
        if (Tutorial) {
            // Only a report for the current stage advances the tutorial, so repeated or
            // out-of-order reports are ignored; for example, at AddCoins, passing AddCoins moves
            // to GoToVending and shows its arrow.
            if (TutorialState == State) {
                CloseAllArrow();
                // After CollectPresent the value matches no stage, so every arrow stays hidden.
                TutorialState++;
                if (TutorialState == TutorialStates.GoToCoins) {
                    Arrow_GoToCoins.SetActive(true);
                }
                if (TutorialState == TutorialStates.AddCoins) {
                    Arrow_AddCoins.SetActive(true);
                }
                if (TutorialState == TutorialStates.GoToVending) {
                    Arrow_GoToVending.SetActive(true);
                }
                if (TutorialState == TutorialStates.BuyPresent) {
                    Arrow_BuyPresent.SetActive(true);
                }
                if (TutorialState == TutorialStates.PickUpPresent) {
                    Arrow_PickUpPresent.SetActive(true);
                }
                if (TutorialState == TutorialStates.CollectPresent) {
                    Arrow_CollectPresent.SetActive(true);
                }
            }
        }
    }
}
