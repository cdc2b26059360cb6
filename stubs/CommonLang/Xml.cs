// Replacement for the engine's utility library (CommonLang.Xml, CommonLang.XCSV): object to XML mapping and converted workbooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CommonLang.Property;

namespace CommonLang.Xml
{
    /// <summary>
    /// Public fields as child elements named after them; a null field is left out.
    /// </summary>
    public static class XmlUtil
    {
        private static bool IsText(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        private static void WriteValue(XmlElement element, object value)
        {
            if (IsText(value.GetType()))
                element.InnerText = Parser.ObjectToString(value);
            else if (value is IList)
                foreach (object item in (IList)value)
                    WriteValue((XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("item")), item);
            else
                ObjectToXmlElement(element, value);
        }

        private static object ReadValue(XmlElement element, Type type)
        {
            if (IsText(type))
                return Parser.StringToObject(element.InnerText, type);
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (XmlElement item in element.ChildNodes)
                    list.Add(ReadValue(item, type.GetGenericArguments()[0]));
                return list;
            }
            return ObjectFromXmlElement(element, type);
        }

        public static void ObjectToXmlElement(XmlElement element, object obj)
        {
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(obj);
                if (value != null)
                    WriteValue((XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(field.Name)), value);
            }
        }

        public static object ObjectFromXmlElement(XmlElement element, Type type)
        {
            object obj = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                XmlElement child = element[field.Name];
                if (child != null)
                    field.SetValue(obj, ReadValue(child, field.FieldType));
                else if (!field.FieldType.IsValueType)
                    field.SetValue(obj, null);
            }
            return obj;
        }

        public static void SaveXML(Stream stream, XmlDocument doc, bool indent)
        {
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = indent, CloseOutput = false }))
            {
                doc.Save(writer);
            }
        }

        public static XmlDocument LoadXML(Stream stream, bool ignoreComments)
        {
            XmlDocument doc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreComments = ignoreComments }))
            {
                doc.Load(reader);
            }
            return doc;
        }
    }
}

namespace CommonLang.XCSV
{
    /// <summary>
    /// A converted workbook: &lt;workbook name=".."&gt;&lt;sheet name=".."&gt;&lt;row&gt;&lt;cell&gt;text&lt;/cell&gt;..
    /// </summary>
    public class WorkBook
    {
        public readonly List<Sheet> Sheets = new List<Sheet>();

        public static WorkBook LoadFromXML(XmlDocument doc)
        {
            WorkBook book = new WorkBook();
            foreach (XmlElement sheetElement in doc.DocumentElement.GetElementsByTagName("sheet"))
            {
                Sheet sheet = new Sheet { Name = sheetElement.GetAttribute("name") };
                foreach (XmlElement rowElement in sheetElement.GetElementsByTagName("row"))
                {
                    Row row = new Row();
                    foreach (XmlElement cellElement in rowElement.GetElementsByTagName("cell"))
                        row.Cells.Add(new Cell { Text = cellElement.InnerText, RowIndex = sheet.Rows.Count, ColumnIndex = row.Cells.Count, OwnSheet = sheet });
                    sheet.Rows.Add(row);
                }
                book.Sheets.Add(sheet);
            }
            return book;
        }
    }

    public class Sheet
    {
        public string Name;
        public readonly List<Row> Rows = new List<Row>();
    }

    public class Row
    {
        public readonly List<Cell> Cells = new List<Cell>();
    }

    public class Cell
    {
        public string Text;
        public int RowIndex;
        public int ColumnIndex;
        public Sheet OwnSheet;
    }
}
