/*
 * Holds a scene to go to and an optional condition. FromXmlNode requires a sceneName attribute and
 * leaves condition null when it is absent.
 */
using System.Xml;	

public class DialogGotoCommand  {
	public string sceneName;
	public string condition;
	public DialogGotoCommand(string sceneName){
		this.sceneName = sceneName;
	}
	public static DialogGotoCommand FromXmlNode(XmlNode gotoNode){
		DialogGotoCommand gotoCommand = new DialogGotoCommand (gotoNode.Attributes ["sceneName"].Value);
		if (gotoNode.Attributes ["condition"] != null) {
			gotoCommand.condition = gotoNode.Attributes ["condition"].Value;
		}
		return gotoCommand;
	}
}
