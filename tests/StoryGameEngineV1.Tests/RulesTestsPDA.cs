/*
 * Tests for the case state rules in PDAData and GameBaseSaveData, run on plain objects with no
 * game window. Small builders make research, thread and question records. Each test drives story
 * commands through addVariables, doWorking, exitRoutines and the hypothesis and save calls, then
 * checks the people, journal, hours, hypotheses and stored variables that result. The class is in
 * the "Game" collection, which has parallelization turned off, so it runs one at a time with the
 * tests that start a real game.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using StoryMakerWPF;
using Xunit;

namespace StoryGameEngineV1.Tests
{
    // The case state rules behind the story commands, the handheld's exit and the save file.
    [Collection("Game")]
    public class RulesTestsPDA
    {
        /// <summary>
        /// With false as the second argument, checkForVariable reports whether the name is stored.
        /// The question filter test shows the true form answering false for the stored "Seen" and
        /// true for the removed "Met".
        /// </summary>
        static bool has(PDAData pda, string name)
        {
            return pda.checkForVariable(name, false);
        }

        /// <summary>
        /// The journal entry is "Journal &lt;id&gt;" so tests can match journal text and see it
        /// replaced on reload. vairablePassed is the variable that becomes stored once the research
        /// is processed.
        /// </summary>
        static PDAPersonBackgroundResearchData research(int id, string person, bool isFBI, string variable)
        {
            PDAPersonBackgroundResearchData r = new PDAPersonBackgroundResearchData();
            r.id = id;
            r.personName = person;
            r.isFBI = isFBI;
            r.vairablePassed = variable;
            r.journalEntry = "Journal " + id;
            return r;
        }

        /// <summary>
        /// The display text is "Thread &lt;id&gt;", which a master reload later puts back over a
        /// saved "old" text.
        /// </summary>
        static PDAThread thread(int id, string person)
        {
            PDAThread t = new PDAThread();
            t.id = id;
            t.personName = person;
            t.displayText = "Thread " + id;
            return t;
        }

        /// <summary>
        /// A null variable gives a question with no condition. Such a question still competes for
        /// the four slots that questionListAdjusted returns.
        /// </summary>
        static QuestionData question(int id, string variable, bool isRequired, bool isNot)
        {
            QuestionData q = new QuestionData();
            q.id = id;
            if (variable != null)
            {
                VariableData v = new VariableData();
                v.variableName = variable;
                v.isRequired = isRequired;
                v.isNot = isNot;
                q.variableAdded.Add(v);
            }
            return q;
        }

        /// <summary>
        /// Adding KylerResearch twice still leaves one Kyler person with three research types and
        /// one journal page.
        /// </summary>
        [Fact]
        public void specialNamesActOnTheHandheldInsteadOfBeingStored()
        {
            PDAData pda = new PDAData();
            pda.masterThreadList.Add(thread(2, "Moore"));
            pda.addVariables("KylerResearch", false);
            pda.addVariables("KylerResearch", false);
            Assert.Equal(4, pda.currentKHrs);
            Assert.Equal("Agent Kyler", Assert.Single(pda.peopleList).imageName);
            Assert.Equal(3, pda.peopleList[0].myBackgroundResearchTypes.Count);
            Assert.Single(pda.journalList);

            // THREAD2 adds Moore as the second person with one thread, even when repeated, and
            // THREADX adds nothing. The final check shows none of the THREAD commands is stored as
            // a variable.
            pda.addVariables("THREAD2", false);
            pda.addVariables("THREAD2", false);
            pda.addVariables("THREADX", false);
            Assert.Equal("Moore", pda.peopleList[1].imageName);
            Assert.Single(pda.peopleList[1].myThreads);
            Assert.Equal(1, pda.newThreadCount);
            Assert.True(pda.displayAddedValue);
            Assert.Equal("KylerResearch", Assert.Single(pda.storedVariables).name);

            // addToData returns true only the first time for an id. The second call adds no second
            // data entry.
            Assert.True(pda.addToData(1));
            Assert.False(pda.addToData(1));
            Assert.StartsWith("Police analysis", Assert.Single(pda.DataList).text);

            // RESET empties the case, so a replay builds Kyler's research again.
            pda.addHypothesis(5);
            // The hypothesis added just before this line shows that RESET clears the hypothesis
            // list too.
            pda.addVariables("RESET", false);
            Assert.Equal(0, pda.storedVariables.Count + pda.peopleList.Count + pda.journalList.Count + pda.HypothesisList.Count + pda.DataList.Count);
            Assert.Equal(0, pda.currentKHrs);
            pda.addVariables("KylerResearch", false);
            Assert.Equal(3, Assert.Single(pda.peopleList).myBackgroundResearchTypes.Count);
        }

        /// <summary>
        /// MacKBaseHours sets 4 K hours and 12 FBI hours. Each visit followed by AddHours leaves 5,
        /// then 2, then 0 hours and sets 2/3Day, 1/3Day and then DayFinished. The earlier day flags
        /// are gone by the end.
        /// </summary>
        [Fact]
        public void visitsUseUpTheDayAndSleepStartsTheNext()
        {
            PDAData pda = new PDAData();
            pda.addVariables("MacKBaseHours", false);
            Assert.Equal(4, pda.currentKHrs);
            Assert.Equal(12, pda.currentFBIHrs);
            string[] visits = { "VISITMoore", "VISITHolly", "VISITWilliams" };
            string[] flags = { "2/3Day", "1/3Day", "DayFinished" };
            int[] hours = { 5, 2, 0 };
            for (int i = 0; i < visits.Length; i++)
            {
                pda.addVariables(visits[i], false);
                pda.addVariables("AddHours", false);
                Assert.True(has(pda, visits[i]) && has(pda, flags[i]));
                Assert.Equal(hours[i], pda.currentKHrs);
            }
            Assert.False(has(pda, "2/3Day") || has(pda, "1/3Day"));

            // SLEEP is given 3 leftover hours, yet it still ends at 0 K hours on day 2, with FBI
            // hours back at 12.
            pda.currentKHrs = 3;
            pda.addVariables("SLEEP", false);
            Assert.Equal(2, pda.currentCaseDay);
            Assert.Equal(0, pda.currentKHrs);
            Assert.Equal(12, pda.currentFBIHrs);
            Assert.True(has(pda, "FullDay") && has(pda, "One"));
            Assert.False(has(pda, "DayFinished"));
            foreach (string v in visits)
            {
                Assert.False(has(pda, v));
            }
            // On the new day AddHours gives 8 hours. One visit swaps FullDay for 2/3Day, and the
            // second SLEEP turns One into Two. Command names such as SLEEP and AddHours are never
            // left stored.
            pda.addVariables("AddHours", false);
            Assert.Equal(8, pda.currentKHrs);
            pda.addVariables("VISITHolly", false);
            Assert.True(has(pda, "2/3Day") && !has(pda, "FullDay"));
            pda.addVariables("SLEEP", false);
            Assert.Equal(3, pda.currentCaseDay);
            Assert.True(has(pda, "Two") && !has(pda, "One"));
            Assert.False(has(pda, "SLEEP") || has(pda, "AddHours") || has(pda, "MacKBaseHours"));
        }

        /// <summary>
        /// addToResearch returns false on a repeated id. Adding research also creates its person,
        /// here Moore.
        /// </summary>
        [Fact]
        public void researchIsWorkedIntoTheJournalAndFbiWorkWaitsForSleep()
        {
            PDAData pda = new PDAData();
            PDAPersonBackgroundResearchData online = research(14, "Moore", false, "MooreOnlineChecked");
            PDAPersonBackgroundResearchData fbi = research(17, "Moore", true, "MooreNoAlibi");
            pda.masterResearchList.Add(online);
            pda.masterResearchList.Add(fbi);
            Assert.True(pda.addToResearch(14));
            Assert.False(pda.addToResearch(14));
            Assert.Equal("Moore", Assert.Single(pda.peopleList).imageName);

            online.hasBeenSelected = true;
            // doWorking needs the Working and ResearchSelected commands set. It processes each
            // selected non-FBI item, gives it the next journal page, stores its variable and then
            // clears both commands.
            pda.addVariables("Working", false);
            pda.addVariables("ResearchSelected", false);
            pda.doWorking();
            Assert.True(online.hasBeenProcess && !online.hasBeenSelected);
            Assert.Equal(1, online.journalPageNumber);
            Assert.Equal("Journal 14", Assert.Single(pda.journalList).text);
            Assert.True(has(pda, "MooreOnlineChecked"));
            Assert.False(has(pda, "Working") || has(pda, "ResearchSelected"));
            // MooreOnlineChecked opens the warehouse lookup for Moore.
            Assert.Same(fbi, pda.peopleList[0].myBackgroundResearchTypes[1]);
            // The count of 2 includes the FBI lookup that MooreOnlineChecked just opened.
            Assert.Equal(2, pda.newResearchCount);

            // FBI research is left to FBIWORK, and only what SLEEP submitted is done.
            fbi.hasBeenSelected = true;
            // doWorking skips the selected FBI item. An FBIWORK sent before any SLEEP leaves the
            // work incomplete.
            pda.doWorking();
            pda.addVariables("FBIWORK", false);
            Assert.False(pda.isFBIWorkCompleted);
            Assert.False(fbi.hasBeenProcess);
            pda.addVariables("SLEEP", false);
            pda.addVariables("FBIWORK", false);
            // After SLEEP, FBIWORK processes the item on journal page 2 and clears its submitted
            // mark. Its MooreNoAlibi finding adds the MacKH2NoAlibi and MacKH3NoAlibi hypotheses.
            Assert.True(pda.isFBIWorkCompleted);
            Assert.True(fbi.hasBeenProcess && !fbi.hasBeenSubmittedToFBI);
            Assert.Equal(2, fbi.journalPageNumber);
            Assert.True(has(pda, "MooreNoAlibi"));
            Assert.Equal("MacKH2NoAlibi", pda.HypothesisList[0].variable);
            Assert.Equal("MacKH3NoAlibi", pda.HypothesisList[1].variable);
            // Adding journal text that is already present returns its existing page number, 1, and
            // adds no page.
            Assert.Equal(1, pda.addToJournal("Journal 14"));
            Assert.Equal(2, pda.journalList.Count);
            // A second FBIWORK with no new SLEEP in between marks the FBI work as not completed.
            pda.addVariables("FBIWORK", false);
            Assert.False(pda.isFBIWorkCompleted);
        }

        [Fact]
        public void hypothesesAreAddedReplacedAndOneChoiceSetsItsVariable()
        {
            PDAData pda = new PDAData();
            // addHypothesis returns 1 when a hypothesis is added, and 0 for a repeated id (6) or
            // an unknown one (99). The first hypothesis added starts out chosen.
            Assert.Equal(1, pda.addHypothesis(5));
            Assert.Equal(1, pda.addHypothesis(6));
            Assert.Equal(0, pda.addHypothesis(6));
            Assert.Equal(0, pda.addHypothesis(99));
            Assert.Equal(1, pda.newHypothesis);
            Assert.True(pda.HypothesisList[0].isSelected);
            Assert.False(pda.HypothesisList[1].isSelected);

            // Id 8 rebuilds refId 5 with other text: it replaces it at the end and keeps the choice.
            Assert.Equal(2, pda.addHypothesis(8));
            Assert.Equal(2, pda.HypothesisList.Count);
            PDAHypothesisData moore = pda.HypothesisList[0];
            PDAHypothesisData williams = pda.HypothesisList[1];
            Assert.Equal("MacKH2", moore.variable);
            Assert.Equal(1, moore.displayOrder);
            Assert.Equal(2, williams.displayOrder);
            Assert.StartsWith("Williams is in poor physical shape", williams.displayText);
            Assert.True(williams.isSelected);

            // Williams, rebuilt from refId 5, is the chosen hypothesis. Leaving the handheld then
            // stores MacKH1, but not Moore's MacKH2 and not ChangeMade.
            pda.start();
            pda.exitRoutines();
            Assert.True(has(pda, "MacKH1"));
            Assert.False(has(pda, "MacKH2") || has(pda, "ChangeMade"));

            // Switching the choice to Moore sets ChangeMade and MacKH2 and removes MacKH1.
            moore.isSelected = true;
            williams.isSelected = false;
            pda.exitRoutines();
            Assert.True(has(pda, "ChangeMade") && has(pda, "MacKH2"));
            Assert.False(has(pda, "MacKH1"));

            // Two chosen at once: only the first in the list stays chosen.
            williams.isSelected = true;
            pda.exitRoutines();
            Assert.True(moore.isSelected);
            Assert.False(williams.isSelected);
            Assert.False(has(pda, "MacKH1"));

            // Holly's hypothesis is rebuilt from the alibi and money findings.
            pda.addHypothesis(7);
            // These two findings make updateHypothesis add the money sentence to Holly's text and
            // raise her strength to 5.
            pda.addVariables("MooreNoAlibi", false);
            pda.addVariables("HollyHasMoney", false);
            pda.updateHypothesis();
            PDAHypothesisData holly = pda.HypothesisList.Find(x => x.refId == 7);
            Assert.Contains("She has a lot of money with limited income.", holly.displayText);
            Assert.Equal(5, holly.strength);
        }

        /// <summary>
        /// There are two threads and two research items. peopleList[1] is Holly because THREAD3 is
        /// added second, after Moore. VTHREAD12 is planted as a stale variable.
        /// </summary>
        [Fact]
        public void exitRoutinesRebuildThreadResearchAndHoursVariables()
        {
            PDAData pda = new PDAData();
            pda.masterThreadList.Add(thread(2, "Moore"));
            pda.masterThreadList.Add(thread(3, "Holly"));
            PDAPersonBackgroundResearchData online = research(14, "Moore", false, "MooreOnlineChecked");
            PDAPersonBackgroundResearchData fbi = research(17, "Moore", true, "MooreNoAlibi");
            pda.masterResearchList.Add(online);
            pda.masterResearchList.Add(fbi);
            pda.addVariables("THREAD2", false);
            pda.addVariables("THREAD3", false);
            pda.addToResearch(14);
            pda.addToResearch(17);
            pda.addVariables("VTHREAD12", false);
            PDAThread holly = pda.peopleList[1].myThreads[0];
            holly.hasBeenSelected = true;
            online.hasBeenSelected = true;
            // exitRoutines rebuilds the VTHREAD variables from the selected threads only. It sets
            // VTHREAD3 and ThreadSelected, removes both VTHREAD2 and the stale VTHREAD12, and sets
            // ResearchSelected for the chosen online research.
            pda.exitRoutines();
            Assert.True(has(pda, "VTHREAD3") && has(pda, "ThreadSelected"));
            Assert.False(has(pda, "VTHREAD2") || has(pda, "VTHREAD12"));
            Assert.True(has(pda, "ResearchSelected"));
            Assert.True(has(pda, "HasHours"));

            // Next visit: nothing picked but FBI work, and no hours left.
            holly.hasBeenSelected = false;
            online.hasBeenSelected = false;
            fbi.hasBeenSelected = true;
            // A selected FBI item alone sets neither ResearchSelected nor HasHours. Setting
            // currentKHrs to 2, with nothing else changed, brings HasHours back.
            pda.exitRoutines();
            Assert.False(has(pda, "VTHREAD3") || has(pda, "ThreadSelected"));
            Assert.False(has(pda, "ResearchSelected") || has(pda, "HasHours"));
            pda.currentKHrs = 2;
            pda.exitRoutines();
            Assert.True(has(pda, "HasHours"));

            // The P1 arc: one Williams finding gets closer, two complete it.
            pda.addVariables("MacKBaseHours", false);
            pda.addVariables("WilliamsBooze", false);
            pda.exitRoutines();
            Assert.True(has(pda, "WilliamsP1Closer"));
            Assert.False(has(pda, "WilliamsP1Complete"));
            // The second Williams finding sets WilliamsP1Complete and removes WilliamsP1Closer in
            // the same exitRoutines pass.
            pda.addVariables("WilliamsHealth", false);
            pda.exitRoutines();
            Assert.False(has(pda, "WilliamsP1Closer"));
            Assert.True(has(pda, "WilliamsP1Complete"));
        }

        /// <summary>
        /// The "Seen" and "Met" questions keep the slots only while their variable conditions hold.
        /// </summary>
        [Fact]
        public void questionFilterKeepsChoicesWhoseRequiredVariablesHoldFourAtMost()
        {
            PDAData pda = new PDAData();
            List<QuestionData> questions = new List<QuestionData>();
            questions.Add(question(1, null, false, false));
            questions.Add(question(2, "Seen", true, false));
            questions.Add(question(3, "Seen", true, true));
            questions.Add(question(4, "Seen", false, false));
            questions.Add(question(5, "Met", true, false));
            questions.Add(question(6, null, false, false));
            int[][] expected = { new int[] { 1, 3, 4, 5 }, new int[] { 1, 2, 4, 5 }, new int[] { 1, 2, 4, 6 } };
            // Step 0 has only Met stored. The kept ids are 1 (no condition), 3 (Seen is required
            // to be absent), 4 (Seen is not required) and 5 (Met is present). Id 2 fails, and id 6
            // is cut by the four-slot limit.
            pda.addVariables("Met", false);
            for (int step = 0; step < expected.Length; step++)
            {
                if (step == 1)
                {
                    // Storing Seen drops 3 and admits 2.
                    pda.addVariables("Seen", false);
                }
                if (step == 2)
                {
                    // Removing Met drops 5, which leaves the fourth slot for 6.
                    pda.removeVariables("Met");
                }
                List<int> ids = new List<int>();
                foreach (QuestionData q in pda.questionListAdjusted(questions))
                {
                    ids.Add(q.id);
                }
                Assert.Equal(expected[step], ids);
            }
            Assert.False(pda.checkForVariable("Seen", true));
            Assert.True(pda.checkForVariable("Met", true));
        }

        [Fact]
        public void saveSlotsAreReplacedByIdAndTheCurrentGameFollowsTheLastSaved()
        {
            // Slot 2 is made first and stores InSlot2. Slot 1 is made next, and its public name is
            // "Save1".
            GameBaseSaveData save = new GameBaseSaveData();
            save.lastSavedId = 2;
            save.addNewSave();
            save.currentSave.PDASaveData.addVariables("InSlot2", false);
            save.lastSavedId = 1;
            save.addNewSave();
            Assert.Equal("Save1", save.currentSave.publicName);
            // Changing lastSavedId alone selects which slot getCurrentGame returns.
            save.lastSavedId = 2;
            Assert.True(has(save.getCurrentGame(), "InSlot2"));

            // Saving into slot 2 again starts it afresh, last in the list.
            save.addNewSave();
            Assert.Equal(2, save.saveList.Count);
            Assert.Equal(1, save.saveList[0].id);
            Assert.Same(save.currentSave, save.saveList[1]);
            // saveCurrent stores the given PDAData object itself in the current slot, not a copy.
            PDAData played = new PDAData();
            save.saveCurrent(played);
            Assert.Same(played, save.getCurrentGame());

            // An id with no slot gives a PDAData with no stored variables and adds no slot.
            save.lastSavedId = 5;
            Assert.Empty(save.getCurrentGame().storedVariables);
            Assert.Equal(2, save.saveList.Count);

            // addAllVariables and removeAllVariables act on every slot, including the one that now
            // holds the played object.
            save.addAllVariables("TrialMode", true);
            Assert.True(has(save.saveList[0].PDASaveData, "TrialMode") && has(played, "TrialMode"));
            save.removeAllVariables("TrialMode");
            Assert.False(has(save.saveList[0].PDASaveData, "TrialMode") || has(played, "TrialMode"));
        }

        [Fact]
        public void saveFileRoundTripAndMasterReloadKeepTheHandheldGoing()
        {
            // Only one slot is made, so the loaded file holds one save with id 2.
            GameBaseSaveData save = new GameBaseSaveData();
            save.lastSavedId = 2;
            save.addNewSave();
            PDAData pda = new PDAData();
            PDAThread moore = thread(2, "Moore");
            moore.displayText = "old";
            pda.masterThreadList.Add(moore);
            PDAPersonBackgroundResearchData online = research(14, "Moore", false, "Old");
            online.journalEntry = "old";
            pda.masterResearchList.Add(online);
            pda.addVariables("KylerResearch", false);
            pda.addVariables("THREAD2", false);
            pda.addToResearch(14);
            // The true argument stores TrialMode as a global variable. After the round trip it is
            // the second of the two stored variables, because THREAD2 is not stored.
            pda.addVariables("TrialMode", true);
            pda.addHypothesis(5);
            pda.addHypothesis(6);
            pda.peopleList[0].myBackgroundResearchTypes[2].hasBeenSelected = true;
            moore.hasBeenSelected = true;
            online.hasBeenProcess = true;
            pda.journalList[0].hasBeenRead = true;
            pda.currentCaseDay = 3;
            pda.currentStory.chapter = "Tutorial4.1";
            save.saveCurrent(pda);

            // Serializing, loading and serializing again must give identical XML, so every saved
            // field survives the trip.
            XmlSerializer serializer = new XmlSerializer(typeof(GameBaseSaveData));
            StringWriter first = new StringWriter();
            serializer.Serialize(first, save);
            GameBaseSaveData loaded = (GameBaseSaveData)serializer.Deserialize(new StringReader(first.ToString()));
            StringWriter second = new StringWriter();
            serializer.Serialize(second, loaded);
            Assert.Equal(first.ToString(), second.ToString());

            PDAData back = loaded.getCurrentGame();
            Assert.Equal(2, Assert.Single(loaded.saveList).id);
            Assert.Equal(3, back.currentCaseDay);
            Assert.Equal("Tutorial4.1", back.currentStory.chapter);
            Assert.Equal(2, back.storedVariables.Count);
            Assert.True(back.storedVariables[1].isGlobal);
            Assert.Equal(3, back.peopleList[0].myBackgroundResearchTypes.Count);
            Assert.True(back.journalList[0].hasBeenRead);
            Assert.Equal(pda.HypothesisList[1].displayText, back.HypothesisList[1].displayText);

            // Loading refreshes saved research and threads from the master lists, keeping progress.
            List<PDAPersonBackgroundResearchData> masterResearch = new List<PDAPersonBackgroundResearchData>();
            masterResearch.Add(research(14, "Moore", true, "MooreOnlineChecked"));
            List<PDAThread> masterThreads = new List<PDAThread>();
            masterThreads.Add(thread(2, "Moore"));
            // Moore is peopleList[1] because Kyler was added first. The reload copies the journal
            // text and the FBI flag from the master research and keeps the hasBeenProcess
            // progress. It also refreshes the thread text and takes the passed thread list itself
            // as masterThreadList.
            loaded.reloadMasterData(masterResearch, masterThreads);
            PDAPersonBackgroundResearchData savedResearch = back.peopleList[1].myBackgroundResearchTypes[0];
            Assert.Equal("Journal 14", savedResearch.journalEntry);
            Assert.True(savedResearch.isFBI && savedResearch.hasBeenProcess);
            Assert.Equal("Thread 2", back.peopleList[1].myThreads[0].displayText);
            Assert.Same(masterThreads, back.masterThreadList);

            // The handheld opened after loading rebuilds the story variables from the saved picks.
            back.start();
            // The saved picks rebuild the story variables. Moore's thread gives VTHREAD2, and
            // Kyler's selected third research type gives ResearchSelected. Hypothesis 5, the saved
            // choice, gives MacKH1 with no ChangeMade.
            back.exitRoutines();
            Assert.True(has(back, "VTHREAD2") && has(back, "ThreadSelected"));
            Assert.True(has(back, "ResearchSelected") && has(back, "MacKH1"));
            Assert.False(has(back, "ChangeMade") || has(back, "MacKH2"));
        }
    }
}
