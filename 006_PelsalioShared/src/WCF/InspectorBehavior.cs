/*
 * A WCF endpoint behavior that, on the client side only, adds an inspector that hands the text of
 * each outgoing request to the supplied callback. Validation, binding parameters and dispatch
 * (server) hooks do nothing.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Pelsalio.Shared.WCF
{
    public class InspectorBehavior : IEndpointBehavior
    {
        private readonly Action<string> _soapRequestReceiver;

        /// <summary>
        /// Leaves the receiver null; the inspector then invokes nothing.
        /// </summary>
        public InspectorBehavior()
        {
        }

        public InspectorBehavior(Action<string> soapRequestReceiver)
        {
            _soapRequestReceiver = soapRequestReceiver;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Called as the client runtime is built, so the inspector sees every request sent
            // through that endpoint.
            clientRuntime.MessageInspectors.Add(new MyMessageInspector(_soapRequestReceiver));
        }
    }
}
