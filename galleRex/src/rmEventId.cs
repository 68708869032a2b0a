using System;

/// <summary>
/// Event groups sit in the high bits; each rmEventId carries its group's bit plus a running
/// number, so casting an id to rmEventGroup or masking it with a group finds its group.
/// </summary>
[Flags]
public enum rmEventGroup
{
	Quest = 0x10000,
	Comms = 0x20000,
	Misc = 0x40000,
}

public enum rmEventId
{
	None = 0,

	// Comms
	Internal100 = 0x20001,
	Time = 0x20002,
	CommError = 0x20003,
	Login = 0x20004,
	Logout = 0x20005,

	// Misc
	Pause = 0x40001,
	UnPause = 0x40002,
	SoundStatus = 0x40003,
	LookAt = 0x40004,
	MouseOver = 0x40005,
	MouseOff = 0x40006,
	InputDrag = 0x40007,
	InputUp = 0x40008,
	InputDown = 0x40009,
	InputSwipe = 0x4000A,
	OnSelected = 0x4000B,
	OnReleased = 0x4000C,
	CutSceneStarted = 0x4000D,
	CutSceneEnded = 0x4000E,

	// Quest
	QuestEvent = 0x10001,
	QuestAction = 0x10002,
	QuestStory = 0x10003,
	QuestStoryRead = 0x10004,
	QuestStoryClear = 0x10005,
	QuestStepCompleted = 0x10006,
}
