/*
 * Shows the vehicle offer when its object is enabled, for the motor or the flying vehicle named by
 * PlayerShoot.instance.VehicleName. The first time for a vehicle (its free flag is not 1), the
 * flag is set and saved, and the panel hides at once. Later showings offer a purchase for 20 or 30
 * diamonds, hide themselves after countNumber seconds through Invoke and animate a countdown
 * digit. Show must run before InitChargeFree, because Show looks up the buttonBuy that
 * InitChargeFree sets up.
 */
using UnityEngine;

[AddComponentMenu("GS/GS Vehicle")]
public class GSVehicle : MonoBehaviour
{
    private GameObject mGameObject;
    private GameObject NumberGO;
    private GameObject buttonBuy;
    private float countNumber;
    private bool isAutoDestroy = true;

    private void Start()
    {
    }

    void OnEnable()
    {
        mGameObject = gameObject;
        // 5 is both the Invoke delay in seconds before Hide and the first digit CountMinu shows.
        countNumber = 5;
        if (PlayerShoot.instance.VehicleName == "Motor")
        {
            if (GameDataMng.UserInfo.freeMotorFlag == 1)
            {
                Show();
                InitChargeFree();

                Invoke("Hide", this.countNumber);
                Count();
            }
            else
            {
                Show();
                OnButtonFree();
            }
        }
        else
        {
            if (GameDataMng.UserInfo.freeFlyingFlag == 1)
            {
                Show();
                InitChargeFree();

                Invoke("Hide", this.countNumber);
                Count();
            }
            else
            {
                Show();
                OnButtonFree();
            }
        }

    }

    void OnButtonFree()
    {
        if (PlayerShoot.instance.VehicleName == "Motor")
            GameDataMng.UserInfo.freeMotorFlag = 1;
        else
            GameDataMng.UserInfo.freeFlyingFlag = 1;

        isAutoDestroy = false;

        UserInfoUtil.Save(null);
        Hide();
    }

    void OnButtonBuy(GameObject go)
    {
        // Example: 25 diamonds leave 5 after buying, and 19 returns with no change.
        if(GameDataMng.UserInfo.Diamond < 20)
            return;
        GameDataMng.UserInfo.Diamond -= 20;
        isAutoDestroy = false;

        Hide();
    }

    void OnButtonBuyFly(GameObject go)
    {
        if(GameDataMng.UserInfo.Diamond < 30)
            return;
        GameDataMng.UserInfo.Diamond -= 30;
        isAutoDestroy = false;

        Hide();
    }

    void Count()
    {
        if (NumberGO == null)
        {
            NumberGO = GenericHelper.FindChildByName(mGameObject, "Number");
        }
        // Once the count has gone below 0, the animation is no longer started.
        if (countNumber < 0){ return;}
        // Loops a 1-second scale-up to full size, with CountMinu on this object as the onstart
        // handler.
        iTween.ScaleTo(NumberGO, iTween.Hash("scale", Vector3.one, "time", 1f, "local", true , "onstarttarget", gameObject, "onstart", "CountMinu","looptype",iTween.LoopType.loop,"easetype",iTween.EaseType.easeOutExpo));
    }

    void CountMinu()
    {
        // Example: countNumber 5 shows sprite 005 and then becomes 4. Resetting the scale to zero
        // lets the digit grow back to full size.
        NumberGO.transform.localScale = Vector3.zero;
        NumberGO.GetComponent<UISprite>().spriteName = "00" + countNumber--;
    }

    void Hide()
    {
        if (mGameObject != null)
        {
            mGameObject.SetActive(false);
        }

        // CancelInvoke drops a pending Hide, so a manual hide or a purchase leaves no timed call
        // behind.
        CancelInvoke();
        isAutoDestroy = true;
    }

    void Show()
    {
        if (mGameObject != null)
        {
            NumberGO = GenericHelper.FindChildByName(mGameObject, "Number");
            buttonBuy = GenericHelper.FindChildByName(mGameObject, "ButtonBuy");
            mGameObject.SetActive(true);
            GameObject vehicle = GenericHelper.FindChildByName(mGameObject, "Vehicle");
            vehicle.GetComponent<UISprite>().spriteName = PlayerShoot.instance.VehicleName;
            // Motor gets one label, and any other vehicle name gets the other.
            string label = PlayerShoot.instance.VehicleName == "Motor" ? "摩托车" : "飞翼";
            label = string.Format("是否愿意购买{0}", label);
            GameObject labelObject = GenericHelper.FindChildByName(mGameObject, "Label");
            labelObject.GetComponent<UILabel>().text = label;
        }
    }

    void InitChargeFree()
    {
        // Shows the buy button with its price, disables it when diamonds fall short, and wires it
        // to the matching buy handler.
        GameObject buyNumberGo = GenericHelper.FindChildByName(buttonBuy, "LabelNumber");
        if (PlayerShoot.instance.VehicleName == "Motor")
        {
            if(GameDataMng.UserInfo.freeMotorFlag == 1)
            {
                buyNumberGo.GetComponent<UILabel>().text = "20";
                buttonBuy.SetActive(true);
                if(GameDataMng.UserInfo.Diamond < 20)
                {
                    buttonBuy.GetComponent<UIButton>().isEnabled = false;
                }
                UIEventListener.Get(buttonBuy).onClick = OnButtonBuy;
            }

        }
        else
        {
            if(GameDataMng.UserInfo.freeFlyingFlag == 1)
            {
                buyNumberGo.GetComponent<UILabel>().text = "30";
                buttonBuy.SetActive(true);
                if(GameDataMng.UserInfo.Diamond < 30)
                {
                    buttonBuy.GetComponent<UIButton>().isEnabled = false;
                }
                UIEventListener.Get(buttonBuy).onClick = OnButtonBuyFly;
            }
        }
    }
}
