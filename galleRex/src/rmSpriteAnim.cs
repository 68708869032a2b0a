/*
 * Plays a frame-based sprite animation over one texture. Load fetches the texture and a companion
 * .rnm file of per-frame UV rectangles, while the texture-only constructor builds a single frame
 * covering the whole texture. Update adds elapsed time and calls IncFrame once per whole frame
 * period. IncFrame advances, reverses, loops or pauses according to bit flags in m_flags, which
 * also report changes and sequence end to the caller. SetHandle recomputes each frame's drawing
 * offset from its size and the chosen anchor point.
 */
using System.IO;
using UnityEngine;

public class rmSpriteAnim {
	/// <summary>
	/// Bit flags held in m_flags. Changed and EndOfSeq are cleared at the start of each Update and
	/// set during it, so callers read them from its return value.
	/// </summary>
	const uint rmSpriteAnim_Header_Flag_PixelUv = 0x00000001;
	const uint rmSpriteAnim_Flag_Changed = 0x00000002;
	const uint rmSpriteAnim_Flag_SeqOwner = 0x00000004;
	const uint rmSpriteAnim_Flag_FrameOwner = 0x00000008;
	const uint rmSpriteAnim_Flag_TextureOwner = 0x00000010;
	const uint rmSpriteAnim_Flag_EndOfSeq = 0x00000020;
	const uint rmSpriteAnim_Flag_Loop = 0x00000040;
	const uint rmSpriteAnim_Flag_Paused = 0x00000080;
	const uint rmSpriteAnim_Flag_Bounce = 0x00000100;
	const uint rmSpriteAnim_Flag_Reverse = 0x00000200;

	public enum Handle { TopLeft, TopMiddle, TopRight, MiddleLeft, Middle, MiddleRight, BottonLeft, BottomMiddle, BottomRight };

	internal string m_animationName;
	float m_time;
	float m_secondsPerFrame;
	uint m_flags;
	uint m_endFrame;
	uint m_lastFrame;
	uint m_currentFrame;
	uint m_numFrames;
	/// <summary>
	/// m_seq holds the same frame objects as m_pFrames plus one trailing null slot; frame lookups
	/// go through m_seq.
	/// </summary>
	rmSpriteAnimFrame[] m_seq;
	rmSpriteAnimFrame[] m_pFrames;
	Texture2D m_pTexture;
	bool m_isOk;
	Handle m_currHandle = Handle.TopLeft;

	public uint HasChanged() { return m_flags & rmSpriteAnim_Flag_Changed; }
	public uint IsEndOfSeq() { return m_flags & rmSpriteAnim_Flag_EndOfSeq; }
	public uint GetNumFrames() { return m_numFrames; }
	public uint GetCurrentFrameNumber() { return m_currentFrame; }

	public void SetFlag(uint flag) { m_flags |= flag; }
	public uint TestFlag(uint flag) { return m_flags & flag; }
	public void ClearFlag(uint flag) { m_flags &= ~flag; }

	public rmSpriteAnim(string fileName) {
		Init();
		m_isOk = Load(fileName);
	}

	public rmSpriteAnim(Texture2D theTexture) {
		Init();
		SetTexture(theTexture);
	}

	public void OnDestroy() {
		SetTexture(null);
	}

	public void SetTexture(Texture2D theTexture) {
		// The field is cleared first so that passing null drops the texture, while the frames and
		// name from an earlier texture stay as they were.
		m_pTexture = null;
		if(null != theTexture) {
			m_pTexture = theTexture;
			// The single frame takes the texture's pixel size as its width and height, and keeps
			// the full 0 to 1 UVs set by CreateFrames.
			CreateSingleFrame(theTexture.width, theTexture.height);
			m_animationName = theTexture.name;
			m_isOk = true;
		}
	}

	public void SetEndFrame(uint end) {
		// Values at or beyond m_numFrames are ignored, so with 8 frames only 0 to 7 are accepted.
		if(end >= 0 && end < m_numFrames) {
			m_endFrame = end;
		}
	}

	public void LoadRawFrameData() {
		if(null != m_pTexture) {
			foreach(rmSpriteAnimFrame frame in m_pFrames) {
				frame.SetRawData(m_pTexture);
			}
		}
	}

	public void Pause(bool val) {
		if(val) {
			SetFlag(rmSpriteAnim_Flag_Paused);
		} else {
			ClearFlag(rmSpriteAnim_Flag_Paused);
		}
	}

	public bool IsOk() { return m_isOk; }
	/// <summary>
	/// Close resets playback state, frames, texture and name to the Init defaults, which leaves the
	/// animation paused and empty.
	/// </summary>
	public void Close() { Init(); }

	public Texture2D GetTexture() { return m_pTexture; }

	bool LoadAnimData(ref byte[] pData) {
		if(null == pData) {
			return false;
		}
		bool retVal = false;
		using(MemoryStream mStream = new MemoryStream(pData)) {
			if(null != mStream) {
				using(BinaryReader reader = new BinaryReader(mStream)) {
					if(null != reader) {
						// The header is four 32-bit values (check value, frame count, name length,
						// flags) followed by the name bytes. A mismatched check value returns
						// false without creating frames.
						uint ver = reader.ReadUInt32();
						uint numFrames = reader.ReadUInt32();
						uint lenstr = reader.ReadUInt32();
						uint flags = reader.ReadUInt32();
						uint VER_MAGIC = 0x52414e4d;
						byte[] stringBytes = reader.ReadBytes((int)lenstr);
						if(ver == VER_MAGIC) {
							if(CreateFrames(numFrames)) {
								for(uint i = 0; i < numFrames; i++) {
									// Each frame record is six floats: left, top, right and bottom
									// UV edges, then pixel width and height.
									float x, y, xw, yh, width, height;
									x = reader.ReadSingle();
									y = reader.ReadSingle();
									xw = reader.ReadSingle();
									yh = reader.ReadSingle();
									width = reader.ReadSingle();
									height = reader.ReadSingle();
									rmSpriteAnimFrame frame = GetFrame(i);
									if(null != frame) {
										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPLEFT].x = x;
										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPLEFT].y = y;

										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMLEFT].x = x;
										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMLEFT].y = yh;

										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].x = xw;
										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].y = yh;

										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPRIGHT].x = xw;
										frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPRIGHT].y = y;
										frame.m_width = (int)width;
										frame.m_height = (int)height;
										frame.m_xoffset = 0;
										frame.m_yoffset = 0;
										// Unity's texture rects have their origin at the bottom,
										// so the top edge is flipped: with y = 0.25 and yh = 0.75
										// the rect starts at 0.25 and is 0.5 high.
										frame.m_unityRect.x = x;
										frame.m_unityRect.y = (1.0f - yh);
										frame.m_unityRect.width = (xw - x);
										frame.m_unityRect.height = (yh - y);
									}
								}
								retVal = true;
								// Offsets depend on the widths and heights just read, so the
								// handle is reapplied after every frame is filled.
								SetHandle(m_currHandle);
								SetFlag(rmSpriteAnim_Flag_Changed);
							}
						}
					}
				}
			}
		}
		return retVal;
	}

	bool LoadAnimFrames(string fileName) {
		bool retVal = false;
		byte[] pFileData = null;
		if((pFileData = rmResourceManager.Get().LoadByteData(fileName, false)) != null) {
			retVal = LoadAnimData(ref pFileData);
		}
		return retVal;
	}

	public bool Load(string fileName) {
		bool retVal = false;
		Close();
		// The texture is loaded under the given name and the frame data under the same name with
		// .rnm appended; the frame data is only read if the texture loads.
		string rnmFile = fileName + ".rnm";
		if(LoadTexture(fileName) && LoadAnimFrames(rnmFile)) {
			SetCurrentFrame(0);
			m_animationName = fileName;
			retVal = true;
		}
		return retVal;
	}
	
	void Init() {
		// A fresh animation starts paused at 0.5 seconds per frame, so nothing advances until Play
		// is called.
		m_flags = rmSpriteAnim_Flag_Paused;
		m_endFrame = 0;
		m_lastFrame = 0;
		m_currentFrame = 0;
		m_numFrames = 0;
		m_seq = null;
		m_pTexture = null;
		m_pFrames = null;
		m_time = 0;
		m_secondsPerFrame = 0.5f;
		m_animationName = string.Empty;
	}

	public void CreateSingleFrame(int w, int h) {
		CreateFrames(1);
		SetWidthHeight(w, h);
	}

	bool CreateFrames(uint numFrames) {
		bool retVal = false;
		if(numFrames > 0) {
			m_pFrames = new rmSpriteAnimFrame[numFrames];
			// One extra null slot ends the sequence array.
			m_seq = new rmSpriteAnimFrame[numFrames + 1];
			if(null != m_pFrames && null != m_seq) {
				SetFlag(rmSpriteAnim_Flag_FrameOwner);
				rmSpriteAnimFrame frame = null;
				for(uint i = 0; i < numFrames; i++) {
					m_pFrames[i] = new rmSpriteAnimFrame();
					frame = m_pFrames[i];
					m_seq[i] = frame;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPLEFT].x = 0;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPLEFT].y = 0;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMLEFT].x = 0;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMLEFT].y = 1;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].x = 1;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_BOTTOMRIGHT].y = 1;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPRIGHT].x = 1;
					frame.m_uv[rmSpriteAnimFrame.rmSPRITEANIMFRAME_UV_TOPRIGHT].y = 0;
					frame.m_width = 1;
					frame.m_height = 1;
					frame.m_xoffset = 0;
					frame.m_yoffset = 0;
					frame.m_unityRect.x = 0;
					frame.m_unityRect.y = 0;
					frame.m_unityRect.width = 1;
					frame.m_unityRect.height = 1;
				}
				m_seq[numFrames] = null;
				m_numFrames = numFrames;
				// The end frame defaults to the last frame; SetEndFrame can move it earlier to cut
				// forward playback short.
				m_endFrame = numFrames - 1;
				m_currentFrame = 0;
				retVal = true;
			} else {
				m_pFrames = null;
				m_seq = null;
			}
		}
		return retVal;
	}

	public uint Update(float dt) {
		// Both per-update flags are cleared first so the returned flags describe only what
		// happened during this call.
		m_flags &= ~(rmSpriteAnim_Flag_EndOfSeq | rmSpriteAnim_Flag_Changed);
		if(0 == TestFlag(rmSpriteAnim_Flag_Paused)) {
			m_time += dt;
			// Several frames can pass in one call: with 0.1 seconds per frame and dt = 0.35,
			// IncFrame runs three times and 0.05 carries over. The test is strict, so time exactly
			// equal to one period waits for the next call.
			while(m_time > m_secondsPerFrame) {
				m_time -= m_secondsPerFrame;
				IncFrame();
			}
		}
		return m_flags;
	}

	public void IncFrame() {
		if(0 == TestFlag(rmSpriteAnim_Flag_Paused)) {
			SetFlag(rmSpriteAnim_Flag_Changed);
			if(0 != TestFlag(rmSpriteAnim_Flag_Reverse)) {
				// In reverse, reaching frame 0 ends the sequence. A bouncing loop turns forward
				// from frame 0, a plain loop jumps to the last frame, and otherwise playback
				// pauses on frame 0.
				if(m_currentFrame == 0) {
					SetFlag(rmSpriteAnim_Flag_EndOfSeq);
					if(0 != TestFlag(rmSpriteAnim_Flag_Loop)) {
						if(0 != TestFlag(rmSpriteAnim_Flag_Bounce)) {
							m_currentFrame = 0;
							ClearFlag(rmSpriteAnim_Flag_Reverse);
						} else {
							m_currentFrame = m_numFrames - 1;
						}
					} else {
						SetFlag(rmSpriteAnim_Flag_Paused);
					}
				} else {
					m_currentFrame--;
				}
			} else {
				// Going forward, passing m_endFrame ends the sequence. A bouncing loop holds the
				// end frame and switches to reverse, a plain loop wraps to 0, and otherwise
				// playback pauses on the end frame. With 4 frames looping without bounce, frames
				// run 0, 1, 2, 3, 0.
				m_lastFrame = m_currentFrame++;
				if(m_currentFrame > m_endFrame) {
					SetFlag(rmSpriteAnim_Flag_EndOfSeq);
					if(0 != TestFlag(rmSpriteAnim_Flag_Loop)) {
						if(0 != TestFlag(rmSpriteAnim_Flag_Bounce)) {
							m_currentFrame = m_endFrame;
							SetFlag(rmSpriteAnim_Flag_Reverse);
						} else {
							m_currentFrame = 0;
						}
					} else {
						m_currentFrame = m_endFrame;
						SetFlag(rmSpriteAnim_Flag_Paused);
					}

				}
			}
		}
	}

	public rmSpriteAnimFrame SetCurrentFrame(uint frameNum) {
		rmSpriteAnimFrame retFrame = null;
		// An out-of-range number returns null and leaves the current frame alone. Changed is set
		// only when the frame really differs.
		if(frameNum >= 0 && frameNum < m_numFrames) {
			if(m_currentFrame != frameNum) {
				m_currentFrame = frameNum;
				SetFlag(rmSpriteAnim_Flag_Changed);
			}
			retFrame = m_seq[m_currentFrame];
		}
		return retFrame;
	}

	public rmSpriteAnimFrame GetCurrentFrame() {
		rmSpriteAnimFrame retVal = null;
		if(m_seq != null) {
			retVal = m_seq[m_currentFrame];
		}
		return retVal;
	}

	public rmSpriteAnimFrame GetFrame(uint frameNum) {
		rmSpriteAnimFrame retVal = null;
		if(frameNum >= 0 && frameNum < m_numFrames && m_seq != null) {
			retVal = m_seq[frameNum];
		}
		return retVal;
	}

	public bool LoadTexture(string filename) {
		bool retVal = false;
		m_pTexture = rmResourceManager.Get().LoadTexture(filename);
		if(null != m_pTexture) {
			SetFlag(rmSpriteAnim_Flag_TextureOwner);
			SetFlag(rmSpriteAnim_Flag_Changed);
			retVal = true;
		}
		return retVal;
	}
	public void SetFramesPerSecond(float rate) {
		// A rate of 10 gives 0.1 seconds per frame.
		m_secondsPerFrame = (1.0f / rate);
	}
	public void Play(bool loop, bool resume, bool reverse) {
		if(loop) {
			SetFlag(rmSpriteAnim_Flag_Loop);
		} else {
			ClearFlag(rmSpriteAnim_Flag_Loop);
		}
		if(reverse) {
			SetFlag(rmSpriteAnim_Flag_Reverse);
		} else {
			ClearFlag(rmSpriteAnim_Flag_Reverse);
		}
		ClearFlag(rmSpriteAnim_Flag_Paused);
		// Without resume, playback restarts from frame 0; with it, the current frame is kept.
		if(!resume) {
			SetCurrentFrame(0);
		}
	}
	public void Play(float framesPerSecond, bool loop, bool resume, bool reverse) {
		SetFramesPerSecond(framesPerSecond);
		Play(loop, resume, reverse);
	}
	public void SetCurrentUv(float tlu, float tlv, float blu, float blv, float bru, float brv, float tru, float trv) {
		// UVs are edited only on frames this object created, which CreateFrames marks with the
		// FrameOwner flag.
		if(0 != TestFlag(rmSpriteAnim_Flag_FrameOwner)) {
			rmSpriteAnimFrame pFrame = GetCurrentFrame();
			if(null != pFrame) {
				pFrame.SetCurrentUv(tlu, tlv, blu, blv, bru, brv, tru, trv);
			}
		}
	}

	public void SetWidthHeight(int w, int h) {
		foreach(rmSpriteAnimFrame spriteFrame in m_pFrames) {
			spriteFrame.m_width = w;
			spriteFrame.m_height = h;
		}
		// Offsets are derived from size, so they are recomputed with the current handle.
		SetHandle(m_currHandle);
	}

	public void SetHandle(Handle handle) {
		m_currHandle = handle;
		foreach(rmSpriteAnimFrame spriteFrame in m_pFrames) {
			// Offsets move the drawing origin to the anchor: for a 64 by 32 frame, Middle gives
			// -32 and -16 and BottomRight gives -64 and -32. Odd sizes round toward zero, so a
			// width of 5 gives -2.
			switch(handle) {
				case Handle.TopLeft:
					spriteFrame.m_xoffset = 0;
					spriteFrame.m_yoffset = 0;
					break;
				case Handle.TopMiddle:
					spriteFrame.m_xoffset = -spriteFrame.m_width / 2;
					spriteFrame.m_yoffset = 0;
					break;
				case Handle.TopRight:
					spriteFrame.m_xoffset = -spriteFrame.m_width;
					spriteFrame.m_yoffset = 0;
					break;
				case Handle.MiddleLeft:
					spriteFrame.m_xoffset = 0;
					spriteFrame.m_yoffset = -spriteFrame.m_height / 2;
					break;
				case Handle.Middle:
					spriteFrame.m_xoffset = -spriteFrame.m_width / 2;
					spriteFrame.m_yoffset = -spriteFrame.m_height / 2;
					break;
				case Handle.MiddleRight:
					spriteFrame.m_xoffset = -spriteFrame.m_width;
					spriteFrame.m_yoffset = -spriteFrame.m_height / 2;
					break;
				case Handle.BottonLeft:
					spriteFrame.m_xoffset = 0;
					spriteFrame.m_yoffset = -spriteFrame.m_height;
					break;
				case Handle.BottomMiddle:
					spriteFrame.m_xoffset = -spriteFrame.m_width / 2;
					spriteFrame.m_yoffset = -spriteFrame.m_height;
					break;
				case Handle.BottomRight:
					spriteFrame.m_xoffset = -spriteFrame.m_width;
					spriteFrame.m_yoffset = -spriteFrame.m_height;
					break;
			}
		}
	}
}
