namespace LordaTo.api
{
    /// <summary>A message between the parts of the main window: its name and its argument.</summary>
    public class FormInfo
    {
        public string frmname { get; set; }

        public object para { get; set; }
    }

    public delegate void Send(object SenderForm, object RequestObj);

    /// <summary>Hands each message to every part that listens.</summary>
    public class MiddleModule
    {
        public static event Send eventSend;

        public static void SendMessage(object SenderForm, object RequestObj)
        {
            Send handler = eventSend;
            if (handler != null)
            {
                handler(SenderForm, RequestObj);
            }
        }
    }
}
