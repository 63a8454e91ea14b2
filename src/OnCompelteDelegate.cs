/// <summary>
/// Completion callbacks, one without arguments and one that receives an XmlParserExt.
/// </summary>
public delegate void OnCompelteDelegate();


public delegate void OnCompelteDelegateParser(XmlParserExt parser);
