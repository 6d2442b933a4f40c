/*
 * Post-processing component that keeps the PPQ interface it is built with. It releases any audio
 * core passed to it and registers itself as the post-processing interface with an interfaces
 * collector.
 */
using System;
using System.Runtime.CompilerServices;
using ManagedConfig;
using ManagedInterfaces;
using Utils;

namespace PostProcessing
{
    public partial class PostProcessingComponent : IPostProcessing
    {
        private IMoInterfaceForPPQ moInterfaceForPPQ;

        private unsafe IUDESignalSender* m_pSignalSender;

        public unsafe PostProcessingComponent(IMoInterfaceForPPQ moInterfaceForPPQ)
        {
            this.moInterfaceForPPQ = moInterfaceForPPQ;
            // The signal sender starts null and is not set by this constructor.
            m_pSignalSender = null;
        }

        public unsafe override void setAudioCore(IntPtr audioCore)
        {
            // The audio core pointer is passed to ReleaseAudioCore rather than stored.
            Module1.ReleaseAudioCore((IAudioCore*)audioCore.ToPointer());
            GC.KeepAlive(this);
        }

        public override void getInterfaces(InterfacesCollector collector)
        {
            // Registers this instance as the collector's post-processing interface.
            collector.setPostProcessing(this);
        }
    }
}
