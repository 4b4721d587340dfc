/*
 * Reads JSON text into a JSONNode tree by recursive descent. Each parse method takes the text and
 * one shared position by ref, starts on the first character of its value and leaves the position
 * just past its end, so objects and arrays call parseValue for each member and carry on where it
 * stopped. Integers that fit a long become JSONLong and other numbers become JSONNumber. Syntax
 * errors are thrown as FormatException with a line and column built by error.
 */
using System;
using System.Globalization;
using System.Text;

namespace ni.utils.json
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			// Null text, and text that is only whitespace, give null instead of an error.
			if (text == null)
			{
				return null;
			}

			int position = 0;
			skipWhitespace(text, ref position);
			if (position >= text.Length)
			{
				return null;
			}

			JSONNode node = parseValue(text, ref position);
			skipWhitespace(text, ref position);
			// Only whitespace may follow the single top-level value, so "1 2" is rejected.
			if (position < text.Length)
			{
				throw error(text, position, "unexpected '" + text[position] + "' after the end of the value");
			}
			return node;
		}

		private static void skipWhitespace(string text, ref int position)
		{
			while (position < text.Length)
			{
				char c = text[position];
				// The byte order mark counts as whitespace, so a file that starts with one still
				// parses.
				if (c != ' ' && c != '\t' && c != '\n' && c != '\r' && c != '\uFEFF')
				{
					return;
				}
				position++;
			}
		}

		private static JSONNode parseValue(string text, ref int position)
		{
			if (position >= text.Length)
			{
				throw error(text, position, "unexpected end, a value expected");
			}

			char c = text[position];
			switch (c)
			{
				case '{':
					return parseObject(text, ref position);
				case '[':
					return parseArray(text, ref position);
				case '"':
					return new JSONString(parseString(text, ref position));
				case 't':
					expectLiteral(text, ref position, "true");
					return new JSONBool(true);
				case 'f':
					expectLiteral(text, ref position, "false");
					return new JSONBool(false);
				case 'n':
					expectLiteral(text, ref position, "null");
					return new JSONNull();
				default:
					// A number must start with '-' or a digit, so "+1" and ".5" are rejected.
					if (c == '-' || (c >= '0' && c <= '9'))
					{
						return parseNumber(text, ref position);
					}
					throw error(text, position, "unexpected '" + c + "', a value expected");
			}
		}

		private static JSONObject parseObject(string text, ref int position)
		{
			JSONObject result = new JSONObject();
			// Steps over the '{' that parseValue found at the current position.
			position++;
			bool first = true;
			while (true)
			{
				skipWhitespace(text, ref position);
				if (position >= text.Length)
				{
					throw error(text, position, "unexpected end inside an object");
				}
				if (text[position] == '}')
				{
					position++;
					return result;
				}
				// Only a leading comma is caught here: after a comma the loop looks for '}' first,
				// so a trailing comma as in {"a":1,} is accepted.
				if (text[position] == ',' && first)
				{
					throw error(text, position, "unexpected ',' at the start of an object");
				}
				if (text[position] != '"')
				{
					throw error(text, position, "unexpected '" + text[position] + "', a quoted key expected");
				}

				string key = parseString(text, ref position);
				skipWhitespace(text, ref position);
				if (position >= text.Length || text[position] != ':')
				{
					throw error(text, position, "':' expected after the key \"" + key + "\"");
				}
				position++;
				skipWhitespace(text, ref position);
				result.Add(key, parseValue(text, ref position));
				first = false;

				skipWhitespace(text, ref position);
				if (position >= text.Length)
				{
					throw error(text, position, "unexpected end inside an object");
				}
				if (text[position] == ',')
				{
					position++;
				}
				else if (text[position] != '}')
				{
					throw error(text, position, "unexpected '" + text[position] + "', ',' or '}' expected");
				}
			}
		}

		private static JSONArray parseArray(string text, ref int position)
		{
			JSONArray result = new JSONArray();
			position++;
			bool first = true;
			while (true)
			{
				skipWhitespace(text, ref position);
				if (position >= text.Length)
				{
					throw error(text, position, "unexpected end inside an array");
				}
				if (text[position] == ']')
				{
					position++;
					return result;
				}
				// As with objects, [,] fails here, while a trailing comma as in [1,] is accepted.
				if (text[position] == ',' && first)
				{
					throw error(text, position, "unexpected ',' at the start of an array");
				}

				result.Add(parseValue(text, ref position));
				first = false;

				skipWhitespace(text, ref position);
				if (position >= text.Length)
				{
					throw error(text, position, "unexpected end inside an array");
				}
				if (text[position] == ',')
				{
					position++;
				}
				else if (text[position] != ']')
				{
					throw error(text, position, "unexpected '" + text[position] + "', ',' or ']' expected");
				}
			}
		}

		/// <summary>
		/// Starts on the opening quote and leaves the position after the closing one. A string
		/// without escapes is cut out with a single Substring; at the first backslash a builder is
		/// made, and it gathers the plain chunks between escapes, so a\nb is built from "a", a
		/// newline and "b".
		/// </summary>
		private static string parseString(string text, ref int position)
		{
			int start = position;
			position++;
			StringBuilder sb = null;
			int chunkStart = position;
			while (position < text.Length)
			{
				char c = text[position];
				if (c == '"')
				{
					string result;
					if (sb == null)
					{
						result = text.Substring(chunkStart, position - chunkStart);
					}
					else
					{
						sb.Append(text, chunkStart, position - chunkStart);
						result = sb.ToString();
					}
					position++;
					return result;
				}
				if (c != '\\')
				{
					position++;
					continue;
				}

				if (sb == null)
				{
					sb = new StringBuilder();
				}
				sb.Append(text, chunkStart, position - chunkStart);
				position++;
				// A backslash as the last character leaves the loop and is reported as an unclosed
				// string.
				if (position >= text.Length)
				{
					break;
				}

				char escaped = text[position];
				switch (escaped)
				{
					case '"':
						sb.Append('"');
						break;
					case '\\':
						sb.Append('\\');
						break;
					case '/':
						sb.Append('/');
						break;
					case 'b':
						sb.Append('\b');
						break;
					case 'f':
						sb.Append('\f');
						break;
					case 'n':
						sb.Append('\n');
						break;
					case 'r':
						sb.Append('\r');
						break;
					case 't':
						sb.Append('\t');
						break;
					case 'u':
						int code;
						if (position + 4 >= text.Length || !int.TryParse(text.Substring(position + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw error(text, position - 1, "bad \\u escape, four hex digits expected");
						}
						sb.Append((char)code);
						position += 4;
						break;
					default:
						throw error(text, position - 1, "unknown escape '\\" + escaped + "'");
				}
				// Moves past the escape letter, or past the last hex digit; the next plain chunk
				// starts here.
				position++;
				chunkStart = position;
			}
			throw error(text, start, "the string is not closed");
		}

		/// <summary>
		/// Digits are required before and after a '.' and in the exponent, so "1." and "1e" fail.
		/// "-12" gives JSONLong -12 and "1.5e3" gives JSONNumber 1500; an integer too long for a
		/// long, such as twenty nines, falls through to a double.
		/// </summary>
		private static JSONNode parseNumber(string text, ref int position)
		{
			int start = position;
			bool integer = true;
			if (text[position] == '-')
			{
				position++;
			}
			if (skipDigits(text, ref position) == 0)
			{
				throw error(text, start, "bad number, digits expected");
			}
			if (position < text.Length && text[position] == '.')
			{
				integer = false;
				position++;
				if (skipDigits(text, ref position) == 0)
				{
					throw error(text, start, "bad number, digits expected after '.'");
				}
			}
			if (position < text.Length && (text[position] == 'e' || text[position] == 'E'))
			{
				integer = false;
				position++;
				if (position < text.Length && (text[position] == '+' || text[position] == '-'))
				{
					position++;
				}
				if (skipDigits(text, ref position) == 0)
				{
					throw error(text, start, "bad number, digits expected in the exponent");
				}
			}

			string token = text.Substring(start, position - start);
			if (integer)
			{
				long value;
				if (long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
				{
					return new JSONLong(value);
				}
			}
			return new JSONNumber(double.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		private static int skipDigits(string text, ref int position)
		{
			int start = position;
			while (position < text.Length && text[position] >= '0' && text[position] <= '9')
			{
				position++;
			}
			return position - start;
		}

		private static void expectLiteral(string text, ref int position, string literal)
		{
			// A short or different word such as "nul" or "tree" fails here; the message quotes
			// only its first character.
			if (string.CompareOrdinal(text, position, literal, 0, literal.Length) != 0)
			{
				throw error(text, position, "unexpected '" + text[position] + "', a value expected");
			}
			position += literal.Length;
		}

		private static FormatException error(string text, int position, string message)
		{
			int line = 1;
			int column = 1;
			for (int i = 0; i < position && i < text.Length; i++)
			{
				if (text[i] == '\n')
				{
					line++;
					column = 1;
				}
				else
				{
					column++;
				}
			}
			return new FormatException("JSON parse error at line " + line + ", column " + column + ": " + message);
		}
	}
}
