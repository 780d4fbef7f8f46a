/*
 * Walks a YAML document and flattens nested mappings into slash-joined keys, storing each leaf
 * scalar or sequence as one setting. VisitPair extends the current key and lets the value node
 * report its converted value into currentValue. It then records that value before restoring the
 * parent path. Sequences must hold non-null scalars of one supported type.
 */
namespace OEMSettings.FileLoaders.Yaml
{
	using OEMSettings.Converters;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using YamlDotNet.RepresentationModel;

	internal class YamlSettingsVisitor : YamlVisitorBase
	{
		private static readonly ValueConvertManager ConvertMgr = new();

		/// <summary>
		/// Maps each flattened key to its value; Add throws on a duplicate, for example when key b
		/// nested under a collides with a literal key "a/b".
		/// </summary>
		private readonly Dictionary<string, object?> settings = new();

		private string? currentKey;

		/// <summary>
		/// Set by the value visit and cleared once stored; a null Node means nothing is pending.
		/// </summary>
		private (YamlNode Node, object? Value) currentValue;

		public IEnumerable<(string key, object? value)> CreateSettings()
		{
			foreach (KeyValuePair<string, object?> setting in this.settings)
			{
				yield return (setting.Key, setting.Value);
			}
		}

		public override void Visit(YamlScalarNode scalar)
		{
			this.UpdateCurrentValue(scalar, GetScalarValue(scalar));
		}

		public override void Visit(YamlSequenceNode sequence)
		{
			this.UpdateCurrentValue(sequence, GetSequenceValues(sequence));
		}

		protected override void VisitPair(YamlNode key, YamlNode value)
		{
			// The key must be extended before the value is visited and restored afterwards, or
			// sibling and deeper keys would get the wrong prefix.
			string? oldKey = this.UpdateCurrentKey(key);
			value.Accept(this);
			this.AddSetting();
			this.currentKey = oldKey;
		}

		internal static object? GetRequireScalarValue(YamlNode node)
		{
			if (node is not YamlScalarNode nodeScalar)
			{
				throw new YamlVisitorException(node, $"Expected a Scalar node but found a \"{node.NodeType}\" node.");
			}

			return GetScalarValue(nodeScalar);
		}

		internal static object? GetScalarValue(YamlScalarNode scalar)
		{
			var input = scalar.Value!;
			// Only the exact lowercase text null maps to null; other spellings go through the
			// converters.
			if (input == "null")
			{
				return null;
			}

			return ConvertMgr.ParseScalarValue(input);
		}

		internal static object? GetSequenceValues(YamlSequenceNode sequence)
		{
			IList<YamlNode> nodes = sequence.Children;
			// An empty sequence is stored as a null value.
			if (nodes.Count == 0)
			{
				return null;
			}

			YamlNode firstNode = nodes[0];
			// The first item fixes the element type; it is parsed again as index 0 in the loop
			// below.
			object firstValue = GetNodeValue(firstNode);

			Type typeValue = firstValue.GetType();
			if (!ConvertMgr.CanConvertToCollectionOf(typeValue))
			{
				throw new YamlVisitorException(firstNode, $"Not expected a node with a {firstValue.GetType().Name} value.");
			}

			var size = nodes.Count;
			var values = new object[size];
			for (var i = 0; i < size; i++)
			{
				YamlNode node = nodes[i];
				object value = GetNodeValue(node);
				Type otherTypeValue = value.GetType();
				// Every item must have exactly the first item's runtime type; the first
				// mismatching node is reported.
				if (otherTypeValue != typeValue)
				{
					throw new YamlVisitorException(node, $"Expected a \"{typeValue.Name}\" value but found a \"{otherTypeValue.Name}\" value.");
				}

				values[i] = value;
			}

			return ConvertMgr.CreateCollection(values);
		}

		internal static object? GetNodeValues<TValue>(TValue firstValue, IList<YamlNode> nodes)
		{
			var size = nodes.Count;
			var values = new TValue[size];
			values[0] = firstValue;
			var index = 1;
			foreach (YamlNode node in nodes.Skip(1))
			{
				object value = GetNodeValue(node);
				Type typeValue = value.GetType();
				if (typeValue != typeof(TValue))
				{
					throw new YamlVisitorException(node, $"Expected a \"{typeof(TValue).Name}\" value but found a \"{typeValue.Name}\" value.");
				}

				var newValue = (TValue)value;
				values[index++] = newValue;
			}

			return values;
		}

		internal static object GetNodeValue(YamlNode node)
		{
			object? value = GetRequireScalarValue(node);
			if (value == null)
			{
				throw new YamlVisitorException(node, "Not expected null value.");
			}

			return value;
		}

		private void AddSetting()
		{
			// After a nested mapping, its leaves have already been stored and currentValue
			// cleared, so the parent pair adds nothing.
			if (this.currentValue.Node == null)
			{
				return;
			}

			var key = this.currentKey;
			var value = this.currentValue.Value;
			this.settings.Add(key, value);
			this.currentValue = (null!, null!);
		}

		private string? UpdateCurrentKey(YamlNode key)
		{
			var oldKey = this.currentKey;
			object? value = GetRequireScalarValue(key);
			if (this.currentKey == null)
			{
				// A top-level key is used as is, and nested keys are appended with '/', so a → b →
				// c gives "a/b/c".
				this.currentKey = $"{value}";
				return oldKey;
			}

			this.currentKey = $"{this.currentKey}/{value}";
			return oldKey;
		}

		private void UpdateCurrentValue(YamlNode node, object? value)
		{
			this.currentValue = (node, value);
		}
	}
}
