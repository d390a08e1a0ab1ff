/*
 * Writes a Greeting value into this program's own config file through Config and prints the result
 * and Message. It then reads Greeting and a missing key back through the static GetConfigValue.
 * Last, it sets and reads back the Title element of LangRen.xml in the output folder through
 * LangRenXML.
 */
using System;
using System.Configuration;
using System.IO;
using LR.ConfigureXML;

// App.config is copied to the output folder as this program's own config file.
Config config = new Config();
// OpenExeConfiguration with ConfigurationUserLevel.None gives the path of the running executable's
// own .config file.
config.FilePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
config.NodeName = "add";
config.Key = "Greeting";
config.Value = "你好";
Console.WriteLine("SetConfigValue: " + config.SetConfigValue() + ", Message: " + config.Message);
Console.WriteLine("GetConfigValue(Greeting): " + Config.GetConfigValue("Greeting"));
Console.WriteLine("GetConfigValue(Missing): " + Config.GetConfigValue("Missing"));

LangRenXML langRen = new LangRenXML();
langRen.FilePath = Path.Combine(AppContext.BaseDirectory, "LangRen.xml");
langRen.Name = "Title";
langRen.InnerText = "你好";
Console.WriteLine("SetLangRenInnerText: " + langRen.SetLangRenInnerText() + ", Message: " + langRen.Message);
// InnerText is cleared so the value printed after GetLangRenInnerText is the one that call read
// back.
langRen.InnerText = null;
Console.WriteLine("GetLangRenInnerText: " + langRen.GetLangRenInnerText() + ", Message: " + langRen.Message + ", InnerText: " + langRen.InnerText);
