using System;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace C1.Win.C1Themes.Shared.Utils
{
	/// <summary>
	/// A list of values kept as one line of text: the values are separated by ';', and a '\'
	/// escapes a ';' or '\' inside a value. Writing goes through Add, reading through Next/Value.
	/// </summary>
	internal class ValuesStore
	{
		private readonly StringBuilder _data = new StringBuilder();
		private readonly string _source;
		private int _pos;
		private string _value;

		public ValuesStore()
		{
		}

		public ValuesStore(string data)
		{
			_source = data ?? string.Empty;
		}

		public string Value
		{
			get { return _value; }
		}

		public void Add(string value)
		{
			if (_data.Length > 0)
				_data.Append(';');
			foreach (char ch in value ?? string.Empty)
			{
				if (ch == ';' || ch == '\\')
					_data.Append('\\');
				_data.Append(ch);
			}
		}

		public void Add(Color value)
		{
			Add(value.ToArgb().ToString("X8", CultureInfo.InvariantCulture));
		}

		public void Add(float value)
		{
			Add(value.ToString("R", CultureInfo.InvariantCulture));
		}

		public string GetData()
		{
			return _data.ToString();
		}

		/// <summary>
		/// Moves to the next value; false when there is none left.
		/// </summary>
		public bool Next()
		{
			if (_source == null || _pos > _source.Length || _source.Length == 0)
				return false;
			StringBuilder sb = new StringBuilder();
			while (_pos < _source.Length && _source[_pos] != ';')
			{
				if (_source[_pos] == '\\' && _pos + 1 < _source.Length)
					_pos++;
				sb.Append(_source[_pos++]);
			}
			_pos++;
			_value = sb.ToString();
			return true;
		}

		public bool NextColor(out Color value)
		{
			int argb;
			value = Color.Empty;
			if (!Next() || !int.TryParse(_value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
				return false;
			value = Color.FromArgb(argb);
			return true;
		}

		public bool NextFloat(out float value)
		{
			value = 0;
			return Next() && float.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
	}
}
