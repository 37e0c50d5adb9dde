/*
 * Mutable message that providers receive: destination phone number and text.
 */
namespace EvreVex.Vcp.Sms
{
    public class SmsMessage
    {
        public string PhoneNumber { get; set; }
        public string Text { get; set; }
    }
}
