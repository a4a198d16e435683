// Scene "iap" (Unity's "Unified IAP"): IAPTest with its two buy buttons, each with a child Text, the
// purchase-record server stand-in the settings point at, and the store's billing behind the phone.
using System;
using System.Reflection;
using PELTARO;
using Phone;
using Services;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public class IapScene : Scene
    {
        public override string Name { get { return "iap"; } }

        public override string UnityName { get { return "Unified IAP"; } }

        public override string Help
        {
            get
            {
                return "labels         the buy buttons' labels\n" +
                    "buy1 | buy2    click BuyButton1 / BuyButton2 (IAPTest.BuyButtonClicked / BuyAnotherButtonClicked)\n" +
                    "all            IAPTest.GetAllPurchase; unprocessed: GetUnProcessed; details: GetAllDetails\n" +
                    "subscriptions  IAPTest.GetSubscription; restore: RestorePurchase\n" +
                    "clientid       IAPTest.UpdateClientID; newuser: InitTestUser; exit: ExitSDK";
            }
        }

        /// <summary>
        /// Static, so it outlives a single build: the next Build can find the previous server and
        /// dispose it before it starts another one.
        /// </summary>
        static PurchaseServer server;

        public override void Build()
        {
            // Disposes the earlier build's server first, so a rebuild leaves only one of this
            // scene's servers open. The manager's iapurl is then pointed at the new one.
            if (server != null) server.Dispose();
            server = new PurchaseServer();
            IAPManager.instance.iapurl = server.Url;
            // Billing is installed only for the SDK infos that report IsActive. The entry class
            // comes from the PELTAROAndroidSDKAttribute on each info's runtime type. If that type
            // has no such attribute, GetCustomAttribute returns null and reading EntryClass
            // throws.
            foreach (IAPSDKInfo info in IAPManager.instance.GetCurrentSDKInfos())
                if (info.IsActive) StoreBilling.Install(info.GetType().GetCustomAttribute<PELTAROAndroidSDKAttribute>().EntryClass);

            // The component is created first, and the buttons are then assigned to its fields
            // directly, as a scene file would set them.
            IAPTest test = new GameObject("IAPTest").AddComponent<IAPTest>();
            test.buybutton1 = MakeButton("BuyButton1", test.BuyButtonClicked);
            test.buybutton2 = MakeButton("BuyButton2", test.BuyAnotherButtonClicked);
        }

        /// <summary>
        /// The GameObject gets the given name because the click and labels commands find the button
        /// by that name. The child Text is what GetComponentInChildren&lt;Text&gt; finds as the
        /// label.
        /// </summary>
        static Button MakeButton(string name, Action onClick)
        {
            Button button = new GameObject(name).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            new GameObject("Text", typeof(Text)).transform.SetParent(button.transform);
            return button;
        }

        public override bool Command(string[] words)
        {
            // Read once before the switch. The commands that call into it fail with an exception
            // if no instance exists, and the program's command loop prints that as an error.
            IAPTest test = IAPTest.Instance;
            switch (words[0])
            {
                case "labels":
                    // Looks the buttons up by the names MakeButton gave them. GameObject.Find
                    // returns null for a missing object, so a missing button makes this line
                    // throw.
                    foreach (string name in new[] { "BuyButton1", "BuyButton2" })
                        Console.WriteLine("  " + name + ": " + GameObject.Find(name).GetComponentInChildren<Text>().text);
                    break;
                // Goes through Host.Click by object name instead of calling test.BuyButtonClicked
                // directly.
                case "buy1": Host.Click("BuyButton1"); break;
                case "buy2": Host.Click("BuyButton2"); break;
                case "all": test.GetAllPurchase(); break;
                case "unprocessed": test.GetUnProcessed(); break;
                case "details": test.GetAllDetails(); break;
                case "subscriptions": test.GetSubscription(); break;
                case "restore": test.RestorePurchase(); break;
                case "clientid": test.UpdateClientID(); break;
                case "newuser": test.InitTestUser(); break;
                case "exit": test.ExitSDK(); break;
                // Returning false makes the program print its unknown-command message.
                default: return false;
            }
            return true;
        }
    }
}
