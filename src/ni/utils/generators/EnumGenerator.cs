using System.Text;
using ni.io.file;

namespace ni.utils.generators
{
	//! Генератор файла перечисления, значения которого регистрируются в Core (как DraculaFontStyleEnum)
	public static class EnumGenerator
	{
		//! Папка (от рабочей папки - корня проекта Unity), куда пишутся сгенерированные файлы
		public static string ourOutputFolder = "Assets/Scripts/generated";

		//! Записать ourOutputFolder/className.cs: класс className с NAME = enumName, перечислением Enum,
		//! fromString и registerInCore для значений values
		public static void generateEnum(string enumName, string className, string[] values)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("//#auto generated file\n");
			sb.Append("using System;\n");
			sb.Append("using ni;\n");
			sb.Append("using ni.exceptions;\n");
			sb.Append("\n");
			sb.Append("public static class ").Append(className).Append(" {\n");
			sb.Append("\tpublic const string NAME = \"").Append(escape(enumName)).Append("\";//#auto\n");

			sb.Append("\tpublic static Enum fromString(string value){\n");
			foreach (string value in values)
			{
				sb.Append("\t\tif(value == \"").Append(escape(value)).Append("\") {\n");
				sb.Append("\t\t\treturn Enum.").Append(toIdentifier(value)).Append(";\n");
				sb.Append("\t\t}\n");
			}
			sb.Append("\t\tthrow new IllegalArgumentException(\"wrong enum value: \" + value);\n");
			sb.Append("\t}\n");

			sb.Append("\tpublic enum Enum{//#auto\n");
			foreach (string value in values)
			{
				sb.Append("\t\t").Append(toIdentifier(value)).Append(",\n");
			}
			sb.Append("\t}\n");

			sb.Append("\tpublic static void registerInCore(){//#auto\n");
			foreach (string value in values)
			{
				sb.Append("\t\tCore.registerEnumerationValue(NAME, \"").Append(escape(value)).Append("\");\n");
			}
			sb.Append("\t}\n");
			sb.Append("}\n");

			new TextFile(ourOutputFolder + "/" + className + ".cs").write(sb.ToString());
		}

		//! Имя элемента перечисления: недопустимые в идентификаторе символы заменяются на '_'
		private static string toIdentifier(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in value)
			{
				sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			if (sb.Length == 0 || char.IsDigit(sb[0]))
			{
				sb.Insert(0, '_');
			}
			return sb.ToString();
		}

		private static string escape(string value)
		{
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
