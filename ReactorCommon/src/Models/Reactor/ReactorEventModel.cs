/*
 * An event reported by a reactor, read from the JSON fields code, type, action, description and
 * date. The type field maps onto the AlertType enum.
 */
using System;
using Newtonsoft.Json;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Reactor
{
	public class ReactorEventModel
	{
               [JsonProperty("code")]
                public string Code { get; set; }

                [JsonProperty("type")]
                public AlertType AlertType { get; set; }

                [JsonProperty("action")]
                public string Action { get; set; }

                [JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("date")]
		public DateTime Date { get; set; }

		public ReactorEventModel()
		{
			
		}
	}
}
