/*
 * Reads the saved chooseModel value when the scene starts and sends the UI state manager to the
 * matching screen, so one loading scene can resume into any of seven states.
 */
using UnityEngine;

public class StateLoading : SceneState
{
    public GameObject myCooperationLogo;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The cast makes any integer that matches none of the listed cases fall to the default
        // branch, which opens the main menu just as the MainMenu case does.
        switch((UIStateId)GameRuntimeData.chooseModel)
        { 
            case UIStateId.MainMenu:
            {
                UIStateManager.share.ToStateMainMenu();
                break;
            }

            case UIStateId.Stage:
            {
                UIStateManager.share.ToStateStage();
                break;
            }

            case UIStateId.Shop:
            {
                UIStateManager.share.ToStateShop();
                break;
            }

            case UIStateId.Skate:
            {
                UIStateManager.share.ToStateSkate();
                break;
            }

            case UIStateId.Character:
            {
                UIStateManager.share.ToCharcterUp();
                break;
            }

            case UIStateId.Challenge:
            {
                UIStateManager.share.ToStateChallenge();
                break;
            }

            case UIStateId.Notice:
            {
                UIStateManager.share.ToStateNotice();
                break;
            }

            default:
                UIStateManager.share.ToStateMainMenu();
                break;
        }
    }
}
