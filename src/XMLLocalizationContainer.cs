/*
 * Classes for XmlSerializer that map a stringresources root with a strings list of string entries,
 * each keyed by an id attribute and holding one translation per language element.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer {
	[XmlArray("strings"), XmlArrayItem("string")]
	public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode> ();
}

public class XMLLocalizedStringNode {
    [XmlAttribute("id")]
    public string id;
    public string en;
    public string sk;
    public string es;
    public string pt;
    public string it;
    public string de;
    public string fr;
    public string ru;
    public string chn;
    public string chns;
}
