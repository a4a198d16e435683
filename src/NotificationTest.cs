using PELTARO;
using UnityEngine;

public class NotificationTest : MonoBehaviour
{
	// Use this for initialization
	void Start()
    {
        // The service helper is set up before the notification manager starts.
        ServiceHelper.Init("ACCOUNT_ID_PLACEHOLDER", "SESSION_PLACEHOLDER", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2");
        SingletonMonoBehaviourClass<NotificationManager>.instance.Init((info, result, args) =>
        {

        });
    }

    // Update is called once per frame
    void Update()
    {

    }

}
