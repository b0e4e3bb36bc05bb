// Stand-in for the deltaDNA SDK's event and product builders.
using System.Collections.Generic;

namespace DeltaDNA
{
	public class EventBuilder
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public EventBuilder AddParam(string key, object value)
		{
			values[key] = value is ProductBuilder products ? products.ToDictionary() : value;
			return this;
		}

		public Dictionary<string, object> ToDictionary() => values;
	}

	public class ProductBuilder
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public ProductBuilder AddItem(string name, string type, int amount)
		{
			if (!values.ContainsKey("items")) values["items"] = new List<object>();
			((List<object>)values["items"]).Add(new Dictionary<string, object> {
				{ "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } }
			});
			return this;
		}

		public ProductBuilder AddRealCurrency(string type, int amount)
		{
			values["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
			return this;
		}

		public Dictionary<string, object> ToDictionary() => values;
	}
}
