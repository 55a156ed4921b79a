/*
 * Keeps the player settings and a list of save slots, each pairing a name, id and UTC timestamp
 * with its PDAData. lastSavedId picks the active slot: addNewSave replaces the slot with that id
 * by a fresh one and makes it currentSave, and getCurrentGame looks it up. The other methods push
 * a change, such as variable names or master research and thread data, into the PDAData of every
 * slot.
 */
using System;
using System.Collections.Generic;
namespace StoryGameEngineV1
{
     public class GameBaseSaveData
    {       
            /// <summary>
            /// One save slot; its id is matched against lastSavedId to find or replace it.
            /// </summary>
            public class saveListBasic
              {
                public string publicName = "";
                public int id = 0;
                public DateTime saveDateTime = System.DateTime.UtcNow;
                public PDAData PDASaveData = new PDAData();
               }
            public float sfxVolume = 1.0f;
            public float musicVolume = 1.0f;
            /// <summary>
            /// Id of the active slot. At -1 it matches no slot unless one was saved with id -1.
            /// </summary>
            public int lastSavedId = -1;
            public bool reachedScotch = false;
            public bool wonGame = false;
            public bool isTrialMode = true;
            public List<saveListBasic> saveList = new List<saveListBasic>();
            /// <summary>
            /// Starts as an object outside saveList. After addNewSave it is the same object as the
            /// list entry.
            /// </summary>
            public saveListBasic currentSave = new saveListBasic();

            public void saveCurrent(PDAData data)
            {
                // Only the PDAData reference is swapped, so the slot in saveList changes only when
                // currentSave is that entry.
                currentSave.PDASaveData = data;
            }
            public void removeAllVariables(string name)
            {
                foreach (saveListBasic data in saveList)
                {
                    data.PDASaveData.removeVariables(name);

                }
            }
            public void addAllVariables(string name, bool isGlobal)
            {
                foreach (saveListBasic data in saveList)
                {
                    data.PDASaveData.addVariables(name,isGlobal);

                }
            }
            public void reloadMasterData(List<PDAPersonBackgroundResearchData> masterResearchList, List<PDAThread> masterThreadList)
            {
                foreach (saveListBasic data in saveList)
                {
                    // Every slot gets the same master list objects, not copies, so later edits to
                    // those lists show in all slots.
                    data.PDASaveData.masterResearchList = masterResearchList;
                    data.PDASaveData.masterThreadList = masterThreadList;
                    foreach (PDAPeople person in data.PDASaveData.peopleList)
                    {
                        foreach (PDAPersonBackgroundResearchData m in person.myBackgroundResearchTypes)
                        {
                            // Each per-person entry is checked against every master entry by id.
                            // If ids repeat, the last match wins, and entries with no match keep
                            // their old values.
                            foreach (PDAPersonBackgroundResearchData d in masterResearchList)
                            {
                                if (m.id == d.id)
                                {
                                    m.isFBI = d.isFBI;
                                    m.hrs = d.hrs;
                                    m.journalEntry = d.journalEntry;
                                    m.shortDesc = d.shortDesc;
                                    m.personName = d.personName;
                                    m.vairablePassed = d.vairablePassed;
                                }
                            }
                        }
                        foreach (PDAThread m in person.myThreads)
                        {
                            foreach (PDAThread d in masterThreadList)
                            {
                                if (m.id == d.id)
                                {
                                    // For threads, only displayText is refreshed from the master.
                                    m.displayText = d.displayText;
                                }
                            }
                        }
                    }
                }
            }

            public void addNewSave()
            {
                foreach (saveListBasic data in saveList)
                {
                    if (data.id == lastSavedId)
                    {
                        // Breaking right after Remove stops the loop from going on over the
                        // changed list, so at most one slot with that id is removed.
                        saveList.Remove(data);
                        break;
                    }
                }
                // lastSavedId is not changed here, so the caller sets it first. With lastSavedId
                // 3, the new slot is named Save3 and has an empty PDAData.
                currentSave = new saveListBasic();
                currentSave.id = lastSavedId;
                currentSave.saveDateTime = System.DateTime.UtcNow;
                currentSave.publicName = "Save" + lastSavedId;
                currentSave.PDASaveData = new PDAData();
                saveList.Add(currentSave);
            }
            public PDAData getCurrentGame()
            {
                foreach (saveListBasic data in saveList)
                {
                    if (data.id == lastSavedId)
                    {
                        return data.PDASaveData;
                    }
                }
                // With no match, a new PDAData is returned but not stored in any slot.
                return new PDAData();
            }
    }
}
