/*
 * A client-side inspector that passes the text of each outgoing request to a callback, if one is
 * set. Replies are left untouched.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Pelsalio.Shared.WCF
{
    public class MyMessageInspector : IClientMessageInspector
    {
        private readonly Action<string> _soapRequestReceiver;

        public MyMessageInspector(Action<string> soapRequestReceiver)
        {
            _soapRequestReceiver = soapRequestReceiver;
        }
        
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            var requestText = request.ToString();

            _soapRequestReceiver?.Invoke(requestText);
            
            // The return value becomes the correlationState given to AfterReceiveReply, which
            // ignores it.
            return 1;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
