# Writes the placeholder videos beside this script: XNB files naming the stand-in VideoReader
# (stubs/Video.cs), each holding its length in milliseconds, width and height.
import os
import struct

READER = b"Microsoft.Xna.Framework.Content.VideoReader, XnaConsoleStubs"


def xnb(ms, width, height):
    # one reader (name, version 0), no shared resources, then the object: reader index 1 and payload
    body = bytes([1, len(READER)]) + READER + struct.pack("<i", 0) + bytes([0, 1]) + struct.pack("<iii", ms, width, height)
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(body)) + body


for name, ms in (("IntroClip", 3000), ("LoopClip", 4000)):
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), name + ".xnb"), "wb") as f:
        f.write(xnb(ms, 1280, 500))
