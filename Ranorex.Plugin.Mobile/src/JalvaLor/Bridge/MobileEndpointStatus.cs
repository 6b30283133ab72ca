/*
 * Wraps a mobile channel state as an endpoint status: the base status text and ToString are the
 * state's name, IsError holds only for the Error state, and the localized text is the state's enum
 * caption.
 */
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.JalvaLor.Bridge
{
    internal sealed class MobileEndpointStatus : EndpointStatus
    {
        private readonly ChannelState state;

        public MobileEndpointStatus(ChannelState state) : base(state.ToString())
        {
            this.state = state;
        }

        public ChannelState DeviceState { get { return state; } }

        public override bool IsError => state == ChannelState.Error;

        public override string ToString()
        {
            return state.ToString();
        }

        public override string ToLocalizedString()
        {
            return EnumLocalizer.GetCaption(state);
        }
    }
}
