# Writes the XACT placeholder files beside this script: TutorialFBI.xgs, and for
# each sound bank a wave bank of one silent wave (0.1 s, 22050 Hz, 16-bit mono PCM)
# and a sound bank whose cues are simple sounds playing it. Layout as read by
# MonoGame 3.8.1's AudioEngine, WaveBank and SoundBank.
import os
from struct import pack

DIR = os.path.dirname(os.path.abspath(__file__))
CATEGORIES = ['Default', 'Music']
SOUNDS = ['Darts', 'GunBurst', 'UI_Clicks14', 'simpleClick', 'blip1', 'Arcade Beep 02', 'Arcade Beep 04',
          'ArcadeBeep03', 'ArcadeAction05', 'Arcade Action 04', 'ScrollE', 'retro_click', 'UI_Misc16',
          'Whip05', 'Whip06', 'Game Over 01', 'alarmLong', 'alarmShortA', 'alarmShortB', 'alarmShortC',
          'FactoryLoop']
MUSIC = ['Euphorie', 'Suspense']
RATE = 22050
SILENCE = bytes(RATE // 10 * 2)


def name64(s):
    return s.encode().ljust(64, b'\0')


def write(name, data):
    with open(os.path.join(DIR, name), 'wb') as f:
        f.write(data)


def xgs():
    names = b''.join(c.encode() + b'\0' for c in CATEGORIES)
    cats_at = 77
    names_at = cats_at + 10 * len(CATEGORIES)
    head = pack('<4sHHHIIB', b'XGSF', 45, 42, 0, 0, 0, 1)
    head += pack('<7H', len(CATEGORIES), 0, 0, 0, 0, 0, 0)
    head += pack('<11I', cats_at, 0, 0, 0, 0, 0, names_at, 0, 0, 0, 0)
    # max instances 255 (no limit), no fades, volume 0xb4 (0 dB), public; Music is background music
    cats = b''.join(pack('<BHHBHBB', 255, 0, 0, 0, 0, 0xb4, 3 if c == 'Music' else 2) for c in CATEGORIES)
    return head + cats + names


def xwb(bank):
    # format: PCM, 1 channel, rate, block align 2, 16-bit
    fmt = 0 | 1 << 2 | RATE << 5 | 2 << 23 | 1 << 31
    data_at = 52 + 96
    wave_at = data_at + 24
    head = pack('<4sII', b'WBND', 46, 44)
    head += pack('<10I', 52, 96, data_at, 24, 0, 0, 0, 0, wave_at, len(SILENCE))
    bankdata = pack('<II', 0, 1) + name64(bank) + pack('<IIIIQ', 24, 0, 4, 0, 0)
    entry = pack('<IIIIII', (len(SILENCE) // 2) << 4, fmt, 0, len(SILENCE), 0, 0)
    return head + bankdata + entry + SILENCE


def xsb(bank, wavebank, cues, category):
    names = b''.join(c.encode() + b'\0' for c in cues)
    banks_at = 74 + 64
    names_at = banks_at + 64
    cues_at = names_at + len(names)
    sounds_at = cues_at + 5 * len(cues)
    n = len(cues)
    head = pack('<4sHHHIIB', b'SDBK', 45, 43, 0, 0, 0, 1)
    head += pack('<HHHHBHHH', n, 0, 0, n, 1, n, len(names), 0)
    head += pack('<10I', cues_at, 0, names_at, 0, 0, 0, banks_at, 0, 0, sounds_at)
    simple = b''.join(pack('<BI', 0, sounds_at + 12 * i) for i in range(n))
    # simple sound: category, volume 0 dB, no pitch, priority 0, track 0 of wave bank 0
    sounds = pack('<BHBhBHHB', 0, category, 0xb4, 0, 0, 12, 0, 0) * n
    return head + name64(bank) + name64(wavebank) + names + simple + sounds


write('TutorialFBI.xgs', xgs())
write('Wave Bank.xwb', xwb('Wave Bank'))
write('Sound Bank.xsb', xsb('Sound Bank', 'Wave Bank', SOUNDS, CATEGORIES.index('Default')))
write('MusicWaveBank.xwb', xwb('MusicWaveBank'))
write('MusicSoundBank.xsb', xsb('MusicSoundBank', 'MusicWaveBank', MUSIC, CATEGORIES.index('Music')))
