/*
 * Holds a cluster's Guid, set once at construction and read-only afterwards.
 */
using System;

namespace SellaNia.ViewModels
{
    public class ClusterViewModelArgs
    {
        public Guid ClusterId { get; }

        public ClusterViewModelArgs(Guid clusterId)
        {
            ClusterId = clusterId;
        }
    }
}
