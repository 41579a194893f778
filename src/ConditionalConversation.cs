/*
 * Pairs a condition string with a conversation text asset, so Unity can serialize it inside other
 * components.
 */
using UnityEngine;
using System;

[Serializable]
public class ConditionalConversation {
	public string condition;
	public TextAsset conversationFile;
}
