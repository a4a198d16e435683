/*
 * When the timeline cursor reaches this event, calls SendMessage on GameObjectRef with the
 * configured method name and parameter; by default a missing receiver is not an error.
 */
namespace CinemaDirector
{
    using UnityEngine;

    [CutsceneItem("Game Object", "Send Message", CutsceneItemGenre.GlobalItem)]
    public class SendMessageGlobal : CinemaGlobalEvent
    {
        public GameObject GameObjectRef;
        public string MethodName = string.Empty;
        public object Parameter;
        public SendMessageOptions SendMessageOptions = SendMessageOptions.DontRequireReceiver;

        /// <summary>
        /// Is called when the timeline cursor encounters the trigger time.
        /// </summary>
        public override void Trigger()
        {
            // There is no play-mode check, so this also fires while scrubbing in the editor.
            GameObjectRef.SendMessage(MethodName, Parameter, SendMessageOptions);
        }
    }
}
