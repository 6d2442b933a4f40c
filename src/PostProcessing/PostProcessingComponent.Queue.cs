using System;
using System.Collections.Generic;
using TormeraComponents;
using TormeraItems;

namespace PostProcessing
{
    public partial class PostProcessingComponent
    {
        internal unsafe CPostProcessingQueue* m_pQueue;

        /// <summary>
        /// The host's joiner of adaptive stream parts, used by the join stage.
        /// </summary>
        public CaptureCore.IAdaptiveStreamingJoiner AdaptiveStreamingJoiner = new CaptureCore.AdaptiveStreamingJoiner();

        private unsafe CPostProcessingQueue* Queue
        {
            get
            {
                if (null == m_pQueue)
                {
                    Module1.StartModule();
                    m_pQueue = Module1.CreatePostProcessingQueue(moInterfaceForPPQ, AdaptiveStreamingJoiner);
                }
                return m_pQueue;
            }
        }

        /// <summary>
        /// Hands an item to the queue; source is an IPostProcessingQueue.eItemSource value.
        /// </summary>
        public unsafe void AddItem(TormeraItemData data, ManagedTormeraItemState state, int source, PPQJob job = null)
        {
            CPostProcessingQueue* queue = Queue;
            Module1.AddItem(queue, Module1.CreatePostProcessingItem(data, state, (IPostProcessingQueue.eItemSource)source, job));
        }

        public unsafe void RunPass()
        {
            Module1.RunQueuePass(Queue);
        }

        public unsafe List<PPQGuiItem> GetGuiItems()
        {
            CPostProcessingQueue* queue = Queue;
            List<PPQGuiItem> items = Module1.GetGuiItems((gcroot_GuiItems*)((byte*)queue + 24));
            lock (items)
            {
                return new List<PPQGuiItem>(items);
            }
        }

        /// <summary>
        /// Stops the queue: its stages and their items are destroyed, the disk operations end and
        /// the module's runtime is released.
        /// </summary>
        public unsafe bool ShutDown()
        {
            CPostProcessingQueue* queue = Queue;
            bool stopped = Module1.ShutDown(queue);
            if (stopped)
            {
                Module1.GetDiskOperationsHandler((gcroot_DiskOperationsHandler*)((byte*)queue + 4)).Dispose();
                Module1.ShutdownRuntime();
            }
            return stopped;
        }
    }
}
