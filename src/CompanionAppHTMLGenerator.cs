/*
 * Writes one HTML page for each GameModifierTable category flagged includeInCompanionApp, named
 * _content-1.html, _content-2.html and so on in the given folder. Each page holds a div whose id
 * carries the total page count, then a fullpage div with either the category's table or raw
 * testText. WriteTable, WriteCategory and WriteRow descend through categories, presets, rows and
 * modifiers and skip anything not flagged. WriteItem emits a list link whose href is "?q=" plus
 * the command from the MessageInterpreter. Each Write*Section or WriteList call opens an element
 * that the matching End call closes, so starts and ends must pair up in order.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


public class CompanionAppHTMLGenerator
{
    private MessageInterpreter messager;
    private Dictionary<Sprite, string> lookup;
    public string testText;

    /// <summary>
    /// messager is dereferenced for every included preset and modifier, so it must be non-null when
    /// writeTable is true.
    /// </summary>
    public void Init(string path, bool writeTable = true, MessageInterpreter messager = null, Dictionary<Sprite, string> lookup = null)
    {
        this.messager = messager;
        this.lookup = lookup;

        string origPath = path;
        // A first pass counts the included categories so that every page can embed the total.
        int numPages = 0;
        for (var i = 0; i < GameModifierTable.instance.categories.Length; i ++)
        {
            var category = GameModifierTable.instance.categories[i];
            if (category.includeInCompanionApp)
            {
                numPages++;
            }
        }

        // num advances only for included categories, so file numbers are contiguous. If only
        // indices 0 and 2 are included, index 0 writes _content-1 and index 2 writes _content-2.
        int num = 1;
        for (var i = 0; i < GameModifierTable.instance.categories.Length; i++)
        {
            var category = GameModifierTable.instance.categories[i];
            if (category.includeInCompanionApp)
            {
                path = System.IO.Path.Combine(origPath, "_content-" + num + ".html");
                Debug.Log(path);
                var fs = System.IO.File.Create(path);
                using (XmlWriter writer = XmlWriter.Create(fs))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("html");

                    writer.WriteStartElement("body");
                    // WriteRaw bypasses XmlWriter escaping, so this markup goes into the page as
                    // written.
                    writer.WriteRaw("<div class='num-pages' id='" + numPages + "'></div>");

                    writer.WriteStartElement("div");
                    writer.WriteAttributeString("id", "fullpage");

                    if (writeTable)
                    {
                        WriteTable(writer, GameModifierTable.instance, i);
                    }
                    else
                    {
                        writer.WriteRaw(testText);
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // An XmlWriter created over a stream does not close that stream by default, so the
                // file is closed here before being read back for the log.
                fs.Close();

                Debug.Log(File.ReadAllText(path));

                num++;
            }
        }


    }

    void WriteTable(XmlWriter writer, GameModifierTable table, int catNum)
    {
        // This opens the pg_table div that the WriteEndElement below closes.
        WriteSection(writer, "pg_table");

        Debug.Log(table);
        Debug.Log(table.categories);
        WriteCategory(writer, table.categories[catNum]);

        writer.WriteEndElement();
    }

    void WriteCategory(XmlWriter writer, GameModifierCategory category)
    {
        if (!category.includeInCompanionApp)
            return;

        WriteSection(writer, "pg_category");

        WriteTitle(writer, category.name, "h2");

        WriteSection(writer, "pg_category_presets");
        WriteList(writer);
        foreach (var preset in category.presets)
        {
            WriteCategoryPreset(writer, preset);
        }
        WriteEndList(writer);
        WriteEndSection(writer);

        WriteSection(writer, "pg_rows");
        WriteList(writer);
        foreach (var row in category.modifiers)
        {
            WriteRow(writer, row);
        }
        WriteEndList(writer);
        WriteEndSection(writer);

        WriteEndSection(writer);
    }

    void WriteCategoryPreset(XmlWriter writer, CategoryPreset preset)
    {
        if(preset == null || !preset.includeInCompanionApp)
            return;
        WriteItem(writer, "pg_category_preset", preset.name, messager.GenerateCommand(preset), preset.icon);
    }

    void WriteRow(XmlWriter writer, GameModifierRow row)
    {
        // A row is skipped unless it and at least one child are flagged; its title is written
        // before its pg_row div, not inside it.
        if (!row.includeInCompanionApp || !row.AnyChildrenInCompanionApp())
            return;
        WriteTitle(writer, row.name);

        WriteSection(writer, "pg_row");
        foreach (var mod in row.modifiers)
        {
            WriteModifier(writer, mod);
        }
        WriteEndSection(writer);
    }

    void WriteModifier(XmlWriter writer, GameModifier modifier)
    {
        if (modifier == null || !modifier.includeInCompanionApp)
            return;
        WriteItem(writer, "pg_modifier", (string)modifier.info.name, messager.GenerateCommand(modifier), modifier.info.icon);
    }

    void WriteTitle(XmlWriter writer, string title, string element = "h3")
    {
        WritePlainElement(writer, element, title);
    }

    void WriteItem(XmlWriter writer, string className, string title, string href, Sprite image)
    {
        writer.WriteStartElement("li");

        writer.WriteStartElement("a");
        writer.WriteAttributeString("class", className);
        // The link target is a query string carrying the generated command for this preset or
        // modifier.
        writer.WriteAttributeString("href", "?q=" + href);

        writer.WriteStartElement("img");
        writer.WriteEndElement();

        WritePlainElement(writer, "span", title);

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    void WritePlainElement(XmlWriter writer, string element, string text, string className = "")
    {
        writer.WriteStartElement(element);
        // A class attribute is written even when className is empty.
        writer.WriteAttributeString("class", className);
        // The text is inserted without escaping, so any markup in names ends up in the page.
        writer.WriteRaw(text);
        writer.WriteEndElement();
    }

    void WriteSection(XmlWriter writer, string className = "", string element = "div")
    {
        writer.WriteStartElement(element);
        writer.WriteAttributeString("class", className);
    }

    void WriteEndSection(XmlWriter writer)
    {
        writer.WriteEndElement();
    }

    /// <summary>
    /// A list is a section whose element is ul, and WriteEndList closes it.
    /// </summary>
    void WriteList(XmlWriter writer, string className = "", string element = "ul")
    {
        WriteSection(writer, className, element);
    }

    void WriteEndList(XmlWriter writer)
    {
        writer.WriteEndElement();
    }
}
