/*
 * Data contract holding one trip's id and its replay nodes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class TripReplayDto
    {
        [DataMember]
        public Guid Id { get; set; }
        /// <summary>
        /// Set to an empty list when the object is built with new.
        /// </summary>
        [DataMember]
        public List<TripNodeDto> Nodes { get; set; } = new List<TripNodeDto>();
    }
}
