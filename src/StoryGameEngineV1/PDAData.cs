using System;
using System.Collections.Generic;
using System.Linq;
using StoryMakerWPF;

namespace StoryGameEngineV1
{ 
    public class PDAData{

        #region Public Default Members

        public enum PDADisplayState{

            Securing,
            Start,
            CurrentCase,
            SelectBackgroundThreads,
            Journal,
            Save,
            Hypothesis,
            Data,
            BackgroundCheck,
            ThreadCheck,
            WaitingToExit
        };

        //stored variable (name and whether it is global)
        public class variableData
        {
            public string name;
            public bool isGlobal = false;
        }


        //PDA's starting state
        public PDAData.PDADisplayState displayState = PDAData.PDADisplayState.Start;

        //Kendall hrs to spend on normal questions
        public int currentKHrs = 0;

        //Kendall hrs to spend on FBI brackground only
        public int currentFBIHrs = 0;

        //hrs spent per day
        //Morning = this 8 hours
        //Early afternoon = this 6 hours
        //Later afternoon = this 4 hours
        private int interviewSlots = 0;

        //main list of character threads
        public List<PDAPeople> peopleList = new List<PDAPeople>();

        //list of major points gathered in the case
        public List<GenericPair> journalList = new List<GenericPair>();
      
        //List of GenericPair (int, string) for Save display
        //PDA SAVED LIST - The List passed back to story maker about what needs to be 
        //data for the save tags (string is always 100 char + # of keys used)
        public List<GenericPair> SaveList = new List<GenericPair>();
    
        //list of important data items collected - legal documents, photos, recordings, etc.
        public List<GenericPair> DataList = new List<GenericPair>();

        //list of phone calls
        public List<GenericPair> CallList = new List<GenericPair>();

        //list of Hypothesis
        public List<PDAHypothesisData> HypothesisList = new List<PDAHypothesisData>();

        //list of stored variables  (passed in and held)
        public List<variableData> storedVariables = new List<variableData>();

        //Current music file name that is playing
        public String currentMusicPlaying = "";

        //master thread that can be activated to add threads
        public List<PDAThread> masterThreadList  = new List<PDAThread>();

        //master data that can be activated to show up in list when asked for
        public List<PDAPersonBackgroundResearchData> masterResearchList = new List<PDAPersonBackgroundResearchData>();

        //master data that can be activated to show up in list when asked for
        public List<GenericPair> masterDataList = new List<GenericPair>();

        //flag if work needs to be completed - toggled on in save - off in routine means current case screen must display "change" notice
        private bool hasPendingWorkToDo = false;//not used right now
        public int currentCaseDay = 1;

        //current selected peopleList
        public PDAPeople currentSelectPerson = new PDAPeople();

        //current selected research list item
        public PDAPersonBackgroundResearchData currentResearchItem = new PDAPersonBackgroundResearchData();

        //current selected thread in thread selection mode
        public PDAThread currentThread = new PDAThread();

        //Hold current negation and weighting values
        public PDAHypothesisData previousHypothesis = new PDAHypothesisData();

        //Code to make change to hyopothesis
        public AdjustHypothesis adjustHypothesis = new AdjustHypothesis();

        //Save code for return
        public int returnRefCode = 0;

        //Flag to re-write all code changes when a play works in fbi as this case needs to continue
        public Boolean isFBIWorkCompleted = false;

        //flag for PDA options screen to either add new value or continue current
        public Boolean displayAddedValue = false;

        //integers used for count on PDA current case on things added
        public int newThreadCount = 0;
        public int newDataCount = 0;
        public int newResearchCount = 0;
        public int newHypothesis = 0;

        //flag if P1 is in play
        public Boolean p1IsInPlay = false;

        public StoryData currentStory = new StoryData();
        #endregion

        #region Outside Call Methods
    
        // -------------------------------- (getters and setter for outside calls) -------------------------------
        //called after list has been loaded - just pull link and find default
        public void start()
        {
            //does not check for multiple selections - assumes only one
            //this finds the default
            if (HypothesisList.Count > 1)
            {
                // The search runs only with two or more hypotheses. With one or none,
                // previousHypothesis stays the default instance created with the field, and
                // exitRoutines then skips its change check because that instance keeps
                // displayOrder 0.
                foreach (PDAHypothesisData displayHypothesis in HypothesisList)
                {
                    if (displayHypothesis.isSelected == true)
                    {
                        previousHypothesis = displayHypothesis;//choose the first selected one
                        break;
                    }
                }
            }
        }

        //PDA Exit routine - look for changes in the Hypothesis, etc. remove and add variables as needed
        public void exitRoutines()
        {

            //HYPOTHSIS CHANGED  **********************   HYPOTHESIS CHANGED   ***********************
            //PDA Hypothesis changed   if a char and is different

            //first work through the hyothesis changes
            if ((HypothesisList.Count > 1) && (previousHypothesis.displayOrder !=0))//not the default
            {
                // There is no break, so every selected hypothesis is tested. If more than one were
                // selected, the last one decides whether ChangeMade ends up set or removed.
                foreach (PDAHypothesisData currentHypothesis in HypothesisList)
                {
                    if (currentHypothesis.isSelected == true)
                    {
                        // This compares references, not contents. A hypothesis rebuilt by
                        // processHypothesisChange is a new object, so replacing the selected one's
                        // text counts as a change even when the player kept the same pick.
                        if (currentHypothesis == previousHypothesis)
                            removeVariables("ChangeMade");//not needed because of asks next sentence - just an safety messure
                        //needed so that the changemade index is correct
                        else addVariables("ChangeMade", false);
                    }
                }
            }

            //PDA THREADS **********************   THREADS CHANGED   ***********************
            //(at the end of the game go back and fetch all that we need in the code - because we can ask for them later

            //go back and check for only one hypothesis selected default min - just a safety setup
            checkHypothisList();

            //have to clear all hypothesis - need for !VAR
            addClearVariables();

            // With the prefix form, only names longer than "VTHREAD" are removed, such as
            // "VTHREAD12". A variable named exactly "VTHREAD" is kept.
            deleteVariable("VTHREAD", true);//prefix - assumes VTHREAD##
            // All VTHREAD and ThreadSelected variables are cleared before the re-add, so a thread
            // that is no longer selected loses its variable. The set is rebuilt from scratch on
            // every exit.
            deleteVariable("ThreadSelected", false);//remove first and then add again
            Boolean haveThreads = false;
            foreach (PDAPeople currentPerson in peopleList)
            {
                foreach (PDAThread thread in currentPerson.myThreads)
                {
                    if (thread.hasBeenSelected == true)
                    {
                        // Each selected thread gets its id appended, for example id 3 gives
                        // "VTHREAD3". Duplicates are harmless because addVariableToList ignores a
                        // name already stored.
                        addVariables("VTHREAD" + thread.id, false);//added back in to capture new ones
                        haveThreads = true;
                    }
                }
            }
            if (haveThreads == true) addVariables("ThreadSelected", false);

            //PDA Background ***********************BACKGROUND CHANGE **********************
            //(at the end of the game go back and fetch all that we need in the code - because we can ask for them later
            deleteVariable("ResearchSelected", false);
            Boolean haveResearch = false;
            foreach (PDAPeople currentPerson in peopleList)
            {
                foreach (PDAPersonBackgroundResearchData currentResearch in currentPerson.myBackgroundResearchTypes)
                {
                    if ((currentResearch.hasBeenSelected == true) && (currentResearch.isFBI == false))
                    {
                        haveResearch = true;
                        // This break leaves only the inner loop. The outer loop keeps scanning
                        // people, but haveResearch is already true, so the result does not change.
                        break;
                    }

                }
            }
            if (haveResearch == true) addVariables("ResearchSelected", false);

            //PDA Hours (has to add because these three (3) could change each time


            removeVariables("HasHours");

            if (currentKHrs > 0) addVariables("HasHours", false);
            else
            {
                //if zero are we out of any that are selected?????
                foreach (PDAPeople currentPerson in peopleList)
                {
                    foreach (PDAPersonBackgroundResearchData currentResearch in currentPerson.myBackgroundResearchTypes)
                    {
                        if (currentResearch.hasBeenSelected == true && currentResearch.isFBI == false)
                        {
                            addVariables("HasHours", false);
                            // This break ends only this person's scan, so HasHours may be added
                            // once per qualifying person. The duplicate check in addVariableToList
                            // keeps a single stored copy.
                            break;
                        }
                    }
                }
            }

            //check for P1 Trio
	        if (p1IsInPlay)
	        {
		        int numCount = 0;
		        if (checkForVariable("WilliamsBooze", false)) numCount++;
		        if (checkForVariable("WilliamsHealth", false)) numCount++;
		        if (checkForVariable("WilliamsSocialWorker", false)) numCount++;

		        // Exactly one of the three Williams findings gives Closer. Two or three replace
		        // Closer with Complete. None leaves both flags as they were.
		        if (numCount == 1) addVariables("WilliamsP1Closer", false);
		        if (numCount > 1)
		        {
			        removeVariables("WilliamsP1Closer");
			        addVariables ("WilliamsP1Complete",false);
		        } 

	        }
	        


        }

        //the following are included to remove variables when they no longer apply
        //cut and pasted from main story maker

        private void deleteVariable(String varName, Boolean isPrefix)
        {

            // Matches are collected first and removed afterwards. Removing from storedVariables
            // inside its own foreach would throw InvalidOperationException.
            List<variableData> removeList = new List<variableData>();

            if (isPrefix)
            {
                int varNameLength = varName.Length;
                foreach (variableData v in storedVariables)
                {
                    if (v.name.Length > varName.Length)
                    {
                        // The length check above guarantees Substring has enough characters here,
                        // so this cannot throw on a short name.
                        if (v.name.Substring(0, varNameLength) == varName)
                            removeList.Add(v);
                    }
                }
            }
            else
            {
                //can't remove from a list that your running through
                foreach (variableData v in storedVariables)
                {
                    if (v.name == varName) removeList.Add(v);
                }
            }
            foreach(variableData v in removeList)
            {
                storedVariables.Remove(v);
            }

        }
        // set next and prior if possible
        public void getNextPerson(Boolean goUp)
        {
            // An empty image name is treated as no person selected, so the first person in
            // peopleList is chosen. When peopleList is empty, the selection is left unchanged.
            if (currentSelectPerson.imageName == "")
                getFirstPerson();
            else
            {
                // With a single person there is nothing to step to, and the selection stays put.
                if (peopleList.Count > 1)
                {
                    if (goUp)
                    {
                        // Stepping forward from the last person returns false, which wraps to the
                        // first person. Stepping back from the first wraps to the last.
                        if (getNextPerson() == false)
                            getFirstPerson();
                    }
                    else
                    {
                        if (getPreviousPerson() == false)
                            getLastPerson();
                    }
                }
            }
        }

        /// <summary>
        /// People are matched by personName, not by reference. If two entries share a name, the
        /// first one found is the one used.
        /// </summary>
        private Boolean getPreviousPerson()
        {
            PDAPeople tempPerson = new PDAPeople();
            foreach(PDAPeople people in peopleList)
            {
                if (people.personName == currentSelectPerson.personName)
                {
                    // When the current person is first in the list, this assigns the empty
                    // placeholder and returns false. The caller then overwrites the placeholder
                    // with the last person.
                    currentSelectPerson = tempPerson;

                    //check if its the first one
                    if (tempPerson.personName == "") return false;

                    return true;
                }
                tempPerson = people;
            }
            return false;
        }

        /// <summary>
        /// This returns false when the current person is last in the list, or when their name is
        /// not in the list at all.
        /// </summary>
        private Boolean getNextPerson()
        {
            Boolean checkNext = false;
            foreach(PDAPeople people in peopleList)
            {
                if (checkNext == true)
                {
                    currentSelectPerson = people;
                    return true;
                }
                if (people.personName == currentSelectPerson.personName)
                    checkNext = true;
            }
            return false;
        }

        private void getLastPerson()
        {
            PDAPeople tempPerson = new PDAPeople();
            foreach (PDAPeople people in peopleList)
            {
                tempPerson = people;
            }
            currentSelectPerson = tempPerson;
        }

        private Boolean getFirstPerson()
        {
            //only for emergency getFirstPerson
            foreach (PDAPeople people in peopleList)
            {
                currentSelectPerson = people;
                return true;
            }
            return false;
        }

        //PDA - checks for unread entries - used with reading to make right arrow grayed out
        public Boolean hasNewJournalEntry()
        {
            foreach(GenericPair item in journalList)
            {
                if (item.hasBeenRead == false) return true;
            }
            return false;
        }
        public Boolean hasNewCellEntry()
        {
            foreach (GenericPair item in CallList)
            {
                if (item.hasBeenRead == false) return true;
            }
            return false;
        }

        public Boolean hasNewCurrentCase()
        {
            foreach (PDAHypothesisData hypothesis in HypothesisList)
            {
                if (hypothesis.hasBeenRead == false) return true;
            }
            foreach (GenericPair data in DataList)
            {
                if (data.hasBeenRead == false) return true;
            }
            //people list entries
            foreach(PDAPeople person in peopleList)
            {
                foreach (PDAPersonBackgroundResearchData research in person.myBackgroundResearchTypes)
                {
                    if (research.hasBeenRead == false) return true; 
                }
                foreach(PDAThread thread in person.myThreads)
                {
                    if (thread.isNew == true) return true;
                }
            }
            return false;
        }

        public Boolean hasNewPeopleCase()
        {
            //people list entries
            foreach (PDAPeople person in peopleList)
            {
                foreach (PDAPersonBackgroundResearchData research in person.myBackgroundResearchTypes)
                {
                    if (research.hasBeenRead == false) return true;
                }
                
                foreach (PDAThread thread in person.myThreads)
                {
                    if (thread.isNew == true) return true;
                }
            }
            return false;
        }

        public Boolean hasNewHypothesis()
        {
          foreach (PDAHypothesisData hypothesis in HypothesisList)
                {
                    if (hypothesis.hasBeenRead == false) return true;
                }
            return false;
        }

        public Boolean hasNewData()
        {
           foreach (GenericPair data in DataList)
           {
               if (data.hasBeenRead == false) return true;
           }
            return false;
        }

        public String getSaveText(int page)
        {
            foreach (GenericPair item in SaveList)
            {
                if (item.id == page) return item.text;
            }

            return "No entry found";
        }

        /// <summary>
        /// The entry takes the lowest id from 1 to 999 not already used. For example, with ids 1, 2
        /// and 4 present it gets 3, so ids freed by removed entries are reused.
        /// </summary>
        public void addToSave(String text)
        {
            bool isIdFree;
            GenericPair newItem = new GenericPair();
            newItem.text = text;
            //add back in the time queues
            for (int i = 1; i < 1000; i++)
            {
                isIdFree = true;
                foreach (GenericPair item in SaveList)
                {
                    if (item.id == i) isIdFree = false;
                }
                if (isIdFree)
                {
                    newItem.id = i;
                    break;
                }
            }
            SaveList.Add(newItem);

        }
    

        /// <summary>
        /// Reading a page marks it as read, which is what hasNewJournalEntry reports on.
        /// </summary>
        public String getJournalTextBad(int page)
        {
            foreach(GenericPair item in journalList)
            {
                if (item.id == page)
                {
                    item.hasBeenRead = true;//stop from going further
                    return item.text;
                }
            }
            return "No entry found";
        }


        //PDA - add text and add number to the journal - called from outside
        public int addToJournal(String text)
        {
            Boolean isIdTaken = false;

            GenericPair newItem = new GenericPair();
            newItem.text = text;
            //make sure that its not a repeat of adding at the same time or not - if repeats, return repeat id
            foreach (GenericPair g in journalList)
            {
                if (g.text == text)
                    return g.id;
            }
            //look for next unused id

            for (int i = 1; i < 1000; i++)
            {
                isIdTaken = false;
                foreach (GenericPair item in journalList)
                {
                    if (item.id == i)
                    {
                        isIdTaken = true;
                        break;
                    }
                }
                newItem.id = i;
                if (isIdTaken == false) break;
            }
            journalList.Add(newItem);
            return newItem.id;
        }
    
        //performed in each play - just fetchs the data and updates the list
        //performed in each play because the master background list is one time only
        //add item to the characters background research - if can't add - already have item - return false
        //(master list has guids on all - items are not deleted and come up again in later arcs
        public Boolean addToResearch(int id)
        {
            PDAPersonBackgroundResearchData addItem = new PDAPersonBackgroundResearchData();
           
            // There is no lookup failure path. An id missing from masterResearchList leaves
            // addItem as a blank instance, and that blank is what gets attached below.
            foreach (PDAPersonBackgroundResearchData research in masterResearchList)
            {
                if (research.id == id)
                {
                    addItem = research;
                    break;
                }
            }

            foreach (PDAPeople people in peopleList)//look through the person list
            {
                if (people.personName == addItem.personName)//found the person
                {
                    // Duplicates are detected by research id within the named person only. The
                    // same id under a different person name would be added again.
                    foreach (PDAPersonBackgroundResearchData research in people.myBackgroundResearchTypes)
                    {
                        if (research.id == addItem.id)
                        {
                            //found match
                            return false;
                        }
                    }
                }
            }
            //add the people because the person was not in the list
            PDAPeople fetchPerson = addPerson(addItem.personName);
            fetchPerson.myBackgroundResearchTypes.Add(addItem);
            displayAddedValue = true;
            newResearchCount++;
            return true;

        }

        //performed in each play - just fetchs the data and updates the list
        //add item to the data list - if can't add - already have item - return false
        public Boolean addToData(int id)
        {
            GenericPair addItem = new GenericPair();

            // The master data list is filled lazily on first use. Because it is never cleared,
            // loadData runs at most once unless that list is emptied.
            if (masterDataList.Count == 0)//loaded data
                loadData();

            // There is no break, so if the master list held two entries with the same id, the last
            // one would win.
            foreach (GenericPair masterData in masterDataList)
            {
                if (masterData.id == id)
                {
                    addItem = masterData;
                }
            }

            // An id absent from the master list leaves a blank GenericPair. It is added once, and
            // after that the duplicate check rejects it.
            foreach (GenericPair data in DataList)
            {
                if (data.id == addItem.id)//found match
                {
                   return false;
                }
            }
            DataList.Add(addItem);
            displayAddedValue = true;
            newDataCount++;
            return true;

        }
        //add the selected hypothesis - if can't add it - return false
        public int addHypothesis(int id)
        {
            // newHypothesis is set to 1 rather than incremented, so it acts as a flag, not a count
            // like the other new counters.
            newHypothesis = 1;
            displayAddedValue = true;
            return addChangeHypothesis(id);
        }

        public void updateHypothesis()
        {
            // Only the generic hypothesis built for Holly is refreshed here. Its text and strength
            // replace the stored entry with the same refId only when the text differs.
            PDAHypothesisData updateHyp = HollyHypothesisGeneric();
            //cycles through the hypothesis to see if we need a minor change to the text
            //strategy is to have the hypothis base do most of the work first, then changes wording as it sees events
            foreach (PDAHypothesisData current in HypothesisList)
            {
                if (current.refId == updateHyp.refId)
                {
                    if (current.displayText == updateHyp.displayText)//look for change
                    {
                        //nothing to do here - we are all set
                        break;
                    }
                    else
                    {
                        current.displayText = updateHyp.displayText;
                        current.strength = updateHyp.strength;
                        displayAddedValue = true;
                        break;
                    }
                }
            }

        }

        //one time only - adds all the variables for hypothesis selected or not - assume only one is selected at this point
        public void updateHypthesisVariables()
        {
            if (HypothesisList.Count > 0)
            {
                foreach (PDAHypothesisData temp in HypothesisList)
                {
                    // Selected hypotheses get their variable set and all others have it removed.
                    // This keeps "!" checks on hypothesis variables consistent with the selection.
                    if (temp.isSelected)
                        addVariables(temp.variable, false);
                    else
                        removeVariables(temp.variable);
                }
            }
        }
        //end of outside getters and setters

        #endregion

        #region Population and Pull Data code

        //KylerResearch
        private void populateAddKylerResearch()
        {
            // Starting this research resets the hour budget to 4 normal hours and no FBI hours,
            // overwriting any hours left.
            currentKHrs = 4;
            currentFBIHrs = 0;
            PDAPeople kylerPerson = addPerson("Agent Dale Kyler");

            PDAPersonBackgroundResearchData tempResearch = new PDAPersonBackgroundResearchData();
            tempResearch.shortDesc = "FBI Full Background Check";
            tempResearch.isFBI = true;
            tempResearch.hrs = 10;
            tempResearch.vairablePassed = "KyleFBIFullCheck";
            tempResearch.journalEntry = "Kyler is a well respected agent.  He has always received top marks.  On August 2000, serial killer Jeffry Jones killed both his wife and 5 year old son.";
            kylerPerson.myBackgroundResearchTypes.Add(tempResearch);

            tempResearch = new PDAPersonBackgroundResearchData();
            tempResearch.shortDesc = "FBI Internal Docs";
            tempResearch.isFBI = false;
            tempResearch.hrs = 4;
            tempResearch.vairablePassed = "KyleFBIInternalChecked";
            tempResearch.journalEntry = "Agent Kyler is active in the field and in training.  He is an expert on overcoming bias and fact based investigations.  He also has given training on family loss and stress.  He has received countless awards.  After many years in the field, he now spends a lot of time training others.";
            kylerPerson.myBackgroundResearchTypes.Add(tempResearch);

            tempResearch = new PDAPersonBackgroundResearchData();
            tempResearch.shortDesc = "Basic Online Search";
            tempResearch.isFBI = false;
            tempResearch.hrs = 1;
            tempResearch.journalEntry = "Agent Kyler has many references in social sites.  He appears to be a big partier and maybe even a womanizer.  He has been involved in many high profile serial killer cases.  He is a frequent guest at the Playboy mansion and goes on crazy trips with Virgin billionaire Richard Branson.";
            tempResearch.vairablePassed = "KyleOnlineChecked";
            kylerPerson.myBackgroundResearchTypes.Add(tempResearch);

            // addToJournal returns the existing id if this text is already in the journal, so
            // running this twice does not duplicate the entry.
            addToJournal("Agent Kyler has asked you to do some background research on him.  Choose Current Case / People / Agent Kyler / Background.");//must run - when others are used they are grayed out
        }

        //add a person to people list of people in game
        private PDAPeople addPerson(String name)
        {
            Boolean hasPerson = false;
            foreach (PDAPeople person in peopleList)
            {
                if (person.personName == name)
                {
                    hasPerson = true;
                    // An existing person is returned as is, so calling addPerson is always safe
                    // for looking a person up.
                    return person;
                }
            }
            if (hasPerson == false)
            {
                PDAPeople tempPerson = new PDAPeople();

                //can be changed to add more people as the game increases
                //minor increases would be about the same - just calls addPerson(NAME) - with a easier type of code for the programmer
                switch (name)
                {
                    case ("Agent Dale Kyler"):
                        tempPerson.personName = name;
                        tempPerson.imageName = "Agent Kyler";
                        peopleList.Add(tempPerson);
                        break;
                    case ("Moore"):
                        tempPerson.personName = name;
                        tempPerson.imageName = "Moore";
                        peopleList.Add(tempPerson);
                        break;
                    case ("Holly"):
                        tempPerson.personName = name;
                        tempPerson.imageName = "Holly";
                        peopleList.Add(tempPerson);
                        break;
                    case ("Williams"):
                        tempPerson.personName = name;
                        tempPerson.imageName = "Williams";
                        peopleList.Add(tempPerson);
                        break;
                    // A name not in this switch produces a PDAPeople that is returned but never
                    // added to peopleList, and its personName is not set here.
                    default:
                        break;
                }

                return tempPerson;
            }
            else
            {
                // This branch is unreachable. When hasPerson is true, the method has already
                // returned from inside the loop.
                PDAPeople tempPerson = new PDAPeople();
                return tempPerson;
            }
        }

        //BACKGROUND RESEARCH
        public String getBackgroundText()
        {
            // The result reads "unprocessed/processed". For example, three research items with one
            // processed give "2/1".
            int processedCount = 0;
            foreach (PDAPersonBackgroundResearchData d in currentSelectPerson.myBackgroundResearchTypes)
            {
                if (d.hasBeenProcess) processedCount++;//checked but not ready
            }
            return (currentSelectPerson.myBackgroundResearchTypes.Count() - processedCount) + "/" + processedCount;
        }

        public String getThreadCountText()
        {
            //Just looks at the new pile
            int newCount = 0;
            foreach (PDAThread d in currentSelectPerson.myThreads)
            {
                if (d.isNew) newCount++;//checked but not ready
            }
            // The result reads "new/total". For example, one new thread out of four gives "1/4".
            return newCount + "/" + currentSelectPerson.myThreads.Count().ToString();
        }

        public Boolean addThread(int id)
        {
            PDAThread addItem = new PDAThread();
            // Threads are loaded lazily on first use, and the master list keeps them for later
            // calls.
            if (masterThreadList.Count == 0)//thread has to be laoded the first place
                loadThreads();

            foreach (PDAThread thread in masterThreadList)
            {
                if (thread.id == id)
                {
                    addItem = thread;
                }
            }

            // The duplicate check is by thread id within the matching person. The thread is then
            // added to every person entry whose name matches.
            foreach (PDAPeople people in peopleList)//look through the person list
            {
                if (people.personName == addItem.personName)//found the person
                {
                    foreach (PDAThread thread in people.myThreads)
                    {
                        if (thread.id == addItem.id)
                        {
                            //found match
                            return false;
                        }
                    }
                }
            }
                //add the people because the person was not in the list
                addPerson(addItem.personName);
                foreach (PDAPeople people in peopleList)//look through the person list
                {
                    if (people.personName == addItem.personName)//found the person
                    {
                        people.myThreads.Add(addItem);
                    }
                }
            displayAddedValue = true;
            newThreadCount++;
            return true;
             
           
        }

        //between file variables
        public void addVariables(String name, Boolean isGlobal)
        {

            // Special names are handled in the chain below and are not stored. Only names that
            // fall through to the final else, or that are passed on explicitly, end up in
            // storedVariables.
            Console.WriteLine("Var = " + name);
            int threadId;
            //look for local or base calls (sleep, fbiWork, other special case inits
            if (name == "SLEEP")
            {
                //put all the special cases in one place
                lockDownFBIJobs();//makes sure that they are all processed
                setDaysVariable();//sets the days variable to the right value
                currentCaseDay++;//addes 1 to how long the game has been developed
                // The remaining normal hours are dropped at sleep. FBI hours are left untouched.
                currentKHrs = 0;//emergency starter point if lack of selection
                //reset unneeded variables
                removeVariables("VISITMoore");
                removeVariables("VISITHolly");
                removeVariables("VISITWilliams");
                removeVariables("DayFinished");//used for changing arrow
                //start to go through all the special cases, changes, and basic reset
                interviewSlots = 0;//basic just reset it!
            }
            else
                //look for removal of global state and sets it to false(all secure)
                if (name == "FBIWORK")
                {
                   // The FBI work routine adds its result variables and journal entries through
                   // addVariables, so those results can trigger further special cases.
                   isFBIWorkCompleted = doWorkingFBI();
                }
                else
                    //look for arc 2+ cases to handle special times
                    if (name == "VISITWilliams" || name == "VISITMoore" || name == "VISITHolly")
                    {
                        // A visit uses up one slot of the day before the visit variable is stored.
                        // The VISIT variables are cleared again at SLEEP, so each character can be
                        // visited once per day.
                        addDaysToDay();
                        addVariableToList(name, isGlobal);
                    }
                        else
                            //look for grade starting point for the day
                            if (name == "MacKBaseHours")
                            {
                                // This sets up the P1 arc: 4 normal hours, 12 FBI hours, the
                                // Williams trio check turned on in exitRoutines, and the day count
                                // restarted at 1.
                                currentKHrs = 4;
                                currentFBIHrs = 12;
                                p1IsInPlay = true;
                                currentCaseDay = 1;
                            }else
                                if (name == "KendallBaseHours")
                                {
                                    currentKHrs = 4;
                                }
                                else

                                    if (name == "HollyOnlineChecked")
                                    {
                                        // These numbers are ids in masterResearchList.
                                        // addToResearch returns false and adds nothing if the item
                                        // is already held.
                                        addToResearch(15);//janey
                                        addToResearch(18);//grade history lastyear
                                        addVariableToList(name, isGlobal);
                                    }
                                else
                                    if (name == "HollyNewAlibiA")
                                    {
                                        addToResearch(29);//Rec Classed Taken
                                        addVariableToList(name, isGlobal);
                                    }
                                    else
                                        if (name == "HollyQuickIncomeKendall")
                                        {
                                            addToResearch(22);//Women Account Look
                                            addVariableToList(name, isGlobal);
                                        }
                                        else
                                            if (name == "MooreOnlineChecked")
                                            {
                                                addToResearch(14);//school performance online
                                                addToResearch(17);//Warehouse Safety Lookup
                                                addVariableToList(name, isGlobal);
                                            }
                                            else
                                                if (name == "WilliamsOnlineCheck")
                                                {
                                                    addToResearch(16);//Online Search
                                                    addVariableToList(name, isGlobal);
                                                }
                                                else
                                                    if (name == "AddHours")
                                                    {
                                                        // The hours depend on slots already used today: 0
                                                        // slots gives 8, 1 gives 5, 2 gives 2, 3 gives 0,
                                                        // and 4 or more falls back to 8. The value is
                                                        // assigned, not added to what is left.
                                                        if (interviewSlots == 1)
                                                        {
                                                            currentKHrs = 5;
                                                        }else
                                                        if (interviewSlots == 2)
                                                        {
                                                            currentKHrs = 2;
                                                        }
                                                        else
                                                            if (interviewSlots == 3)
                                                        {
                                                            currentKHrs = 0;
                                                        }
                                                        else
                                                        currentKHrs = 8;//special day - max 8 hours

                                                    }
                                                    else
                                                        if (name == "WilliamsP1Finished")
                                                        {
                                                            // Turning off p1IsInPlay stops exitRoutines from
                                                            // re-evaluating the Williams trio. This variable is
                                                            // always stored as non-global, whatever isGlobal
                                                            // says.
                                                            p1IsInPlay = false;
                                                            addVariableToList(name, false);
                                                        }
                                                        else
                                                            if (name == "KyleFBIInternalChecked")
                                                            {
                                                                // These numbers are refIds handled in
                                                                // addChangeHypothesis. A hypothesis already present
                                                                // with identical text is left as it is.
                                                                addHypothesis(3);//H3 - trained
                                                                addHypothesis(4);//H4 - kyler did it
                                                                addVariableToList(name, isGlobal);
                                                            }
                                                            else
                                                                if (name == "KyleOnlineChecked")
                                                                {
                                                                    addHypothesis(1);//H1 - cynical
                                                                    addHypothesis(2);//H2 - seems legit
                                                                    addVariableToList(name, isGlobal);
                                                                }
                                                                else
                                                                    if (name == "MooreNoAlibi")
                                                                    {
                                                                        addHypothesis(9);//H9 - noalibi
                                                                        addHypothesis(10);//H10 - no alibi but  timeline
                                                                        addVariableToList(name, isGlobal);
                                                                    }
                                                                    else
                                                                        if (name == "RESET")
                                                                        {
                                                                            // RESET clears variables, people, journal,
                                                                            // hypotheses and data. SaveList, CallList, the
                                                                            // master lists, currentCaseDay, interviewSlots and
                                                                            // the selection fields are kept.
                                                                            currentFBIHrs = 0;//reset for next time
                                                                            currentKHrs = 0;//reser for 2nd trial
                                                                            storedVariables.Clear();//use for replay
                                                                            peopleList.Clear();
                                                                            journalList.Clear();
                                                                            HypothesisList.Clear();
                                                                            DataList.Clear();
                                                                        }else
                                                                            if(name == "ResetSleepOver"){
                                                                                 // two global variables that log which characters have visited
                                                                                //this just removes those two so a sleepover is fresh for a new day
                            
                                                                                         deleteVariable("HollySleepOver",false);
                                                                                         // Only the exact names are removed, not prefixed
                                                                                         // variants.
                                                                                         deleteVariable("MooreSleepOver",false);
                                                                             }else
                                                                                 if (substringSafe(name, 0, 6) == "THREAD")
                                                                                 {
                                                                                     try
                                                                                     {
                                                                                         //do a conversion number to int
                                                                                         threadId = Convert.ToInt32(name.Substring(6));//after text of THREAD for theapost

                                                                                         addThread(threadId);

                                                                                     }
                                                                                     catch
                                                                                     {
                                                                                         Console.WriteLine("THREAD PDADATA Number error " + name.Substring(5));
                                                                                     } 
                                                                                         
                                                                                 }else
                                                                                     if (name == "WRAPUPSOLVECASE")
                                                                                     {

                                                                                         // The motive tiers are checked from strongest to
                                                                                         // weakest: all three findings give Strong, Contacts
                                                                                         // with Insurance gives OK, PhoneCalls alone gives
                                                                                         // OK, Contacts alone gives Weak, and anything else
                                                                                         // gives NoMotive. Each result goes back through
                                                                                         // addVariables and is stored.
                                                                                         if (checkForVariable("MooreContacts",false) &&
                                                                                             checkForVariable("MooreInsurance",false) &&
                                                                                             checkForVariable("MoorePhoneCalls",false))
                                                                                             addVariables("MooreStrongMotive",false);
                                                                                         else
                                                                                             if (checkForVariable("MooreContacts",false) &&
                                                                                                  checkForVariable("MooreInsurance",false))
                                                                                                 addVariables("MooreOKMotive",false);
                                                                                             else
                                                                                                 if (checkForVariable("MoorePhoneCalls", false))
                                                                                                     addVariables("MooreOKMotive",false);//believable
                                                                                                 else
                                                                                                     if (checkForVariable("MooreContacts",false))
                                                                                                         addVariables("MooreMotiveWeak",false);
                                                                                                     else
                                                                                                         addVariables("MooreNoMotive",false);




                                                                                     }
                                                                                     else
                                                                                     //just save the variable
                                                                                         addVariableToList(name,isGlobal);
        }

        //substring safe to make sure that we don't crash on short values
        private String substringSafe(string value, int start, int finished)
        {
            //find out if can get out
            // The guard compares the length against finished minus start, but Substring is called
            // with finished as the length. The two agree only when start is 0, which is the only
            // way it is called here.
            int count = finished - start;
            // Returning the input unchanged on a short value means the result cannot match a
            // longer prefix, so callers fall through to the normal handling.
            if (value.Length < count) return value;
            //if the length can be done, then do a catch just in case it crashes
            try
            {
                return value.Substring(start, finished);
            }
            catch
            {
                return value;
            }
        }
        private void setDaysVariable()
        {
            //remove them all
            removeVariables("One");
            removeVariables("Two");
            removeVariables("Three");
            removeVariables("Four");
            removeVariables("Five");
            removeVariables("Six");
            removeVariables("ElevenPlus");
            removeVariables("Eight");
            removeVariables("Ten");
            //set them back up
            switch (currentCaseDay)
            {
                // Days 7 and 9 have no variable of their own, so they get ElevenPlus through the
                // default branch. Day 11 and later, and day 0 or below, also get ElevenPlus.
                case 1:
                    addVariables("One", false);
                    break;
                case 2:
                    addVariables("Two", false);
                    break;
                case 3:
                    addVariables("Three", false);
                    break;
                case 4:
                    addVariables("Four", false);
                    break;
                case 5:
                    addVariables("Five", false);
                    break;
                case 6:
                    addVariables("Six", false);
                    break;
                //skips 7
                case 8:
                    addVariables("Eight", false);
                    break;
                //skips 9
                case 10:
                    addVariables("Ten", false);
                    break;
                default:
                    addVariables("ElevenPlus", false);
                    break;
            }
            
        }
        //Saved off variable that we might want to change for two variable effect, potentially adjust upward
        private void addVariableToList(String name,Boolean isGlobal)
        {
            //checks for duplicates
            Boolean found = false;

            // Duplicates are ignored, and the isGlobal value of the first add is kept. Re-adding a
            // name with a different isGlobal does not update it.
            foreach (variableData t in storedVariables)
            {
                if (t.name == name)
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                variableData vTemp = new variableData();
                vTemp.name = name;
                vTemp.isGlobal = isGlobal;
                storedVariables.Add(vTemp);
             
                //check for special events
                checkForPDAEvent(vTemp.name);
   
            }
        }

        //ads days to each day
        private void addDaysToDay()
        {
            // The day slot count goes up before the flags are set. The first visit gives 2/3Day,
            // the second 1/3Day, and the third DayFinished. A fourth or later visit leaves no
            // day-fraction flag at all.
            interviewSlots++;
            removeVariables("FullDay");
            removeVariables("2/3Day");
            removeVariables("1/3Day");
            if (interviewSlots == 1)
            {
                addVariables("2/3Day", false);
            }
            else
                if (interviewSlots == 2)
                {
                    addVariables("1/3Day", false);
                }
            // This is a separate if, not part of the chain above, so the third visit adds
            // DayFinished while FullDay, 2/3Day and 1/3Day are all removed.
            if (interviewSlots == 3)
            {
                addVariables("DayFinished", false);
            }
        }

        //locks down the fbi job - can't be changed through the rest of the day
        public void lockDownFBIJobs()
        {
            foreach (PDAPeople person in peopleList)
            {
                foreach (PDAPersonBackgroundResearchData research in person.myBackgroundResearchTypes)
                {
                    // Only selected FBI items are marked as submitted. doWorkingFBI later
                    // processes just these, so FBI research picked after sleep waits for the next
                    // lock-down.
                    if ((research.isFBI == true) && (research.hasBeenSelected == true))
                        research.hasBeenSubmittedToFBI = true;

                }

            }
            removeVariables("2/3Day");
            removeVariables("1/3Day");
            // Adding FullDay here is why a new day starts with that flag. addDaysToDay removes it
            // at the first visit.
            addVariables("FullDay", false);
 
        }



        //called as functions only get called once - instance that data is pulled from story make lookups
        public void removeVariables(String name)
        {
            Boolean findMore = true;
            // The foreach restarts after every removal, because removing during enumeration
            // throws. This also removes every duplicate of the name, not just the first.
            while (findMore == true)
            {
                findMore = false;
                foreach (variableData temp in storedVariables)
                {
                    if (temp.name == name)
                    {
                        storedVariables.Remove(temp);
                        findMore = true;
                        break;
                    }
                }
            }
        }

        //check for variables that have special processing
        private void checkForPDAEvent(String value)
        {
            //special routines to add data or research or both - this is a tutorial and is only called once
            if (value == "KylerResearch")
            {
                // The research list for this character is built here, when KylerResearch is first
                // stored, and not from the master list.
                populateAddKylerResearch();
            }

        }
        //Two functions that are private - no sent variables pass
        //these find variables when asked for them
        private Boolean findUseVariable(string name, Boolean isInversed)
        {
            // When isInversed is true, the result is true only if the name is absent from
            // storedVariables.
            if (isInversed == true)
                return findUseInversed(name);

            //individual variable find - outside can reverse values
            foreach (variableData d in storedVariables)
            {
                if (d.name == name)
                {
                    return true;
                }
            }
            return false;
        }



        //do as if there was a work flow - when done = add buffer back in
        public Boolean doWorkingFBI()
        {
            Boolean hasWork = false;
            Boolean didWork = true;
            // The scan restarts after each processed item, because addVariables on the result can
            // add research to the lists being enumerated. The loop ends once no submitted FBI item
            // remains, since each one has its submitted flag cleared.
            while (didWork == true)
            {
                didWork = false;
                foreach (PDAPeople person in peopleList)//goes through the full person list
                {
                    foreach (PDAPersonBackgroundResearchData research in person.myBackgroundResearchTypes)
                    {
                        if ((research.hasBeenSubmittedToFBI == true) && (research.isFBI == true))
                        {
                            research.hasBeenProcess = true;//this item is all set
                            research.hasBeenSubmittedToFBI = false;//this item is all set
                            research.hasBeenSelected = false;
                            //add the resulting variables
                            addVariables(research.vairablePassed, false);
                            //add the journal entries
                            research.journalPageNumber = addToJournal(research.journalEntry);
                            // The return value is true when at least one FBI item was processed in
                            // this call.
                            hasWork = true;//as in work to complete
                            displayAddedValue = true;
                            didWork = true;
                            break;
                        }
                    }
                }
            }
            hasPendingWorkToDo = false;
            //true if there was a background check needed, but was not submitted
            return hasWork;
        }

        // do as if there was a work flow - when done = add buffer back in
        public void doWorking()
        {
            Boolean didWork = true;
            while (didWork == true)
            {
                didWork = false;
                foreach (PDAPeople person in peopleList)//goes through the full person list
                {
                    foreach (PDAPersonBackgroundResearchData research in person.myBackgroundResearchTypes)
                    {
                        if ((research.hasBeenSelected == true) && (research.isFBI == false))
                        {
                            //has to do it one at a time as there could be some from fbi in the life of game
                            //so the methodoolgy is to check each item, do it, then when done go back to the top of the list and repeat
                            //until there are no more to do
                            research.hasBeenProcess = true;//this item is all set
                            // Clearing hasBeenSelected is what ends the loop. Without it, the same
                            // item would match again on every restart.
                            research.hasBeenSelected = false;//this item is processed and not selected - waitioing for the next time
                            //add the resulting variables
                            addVariables(research.vairablePassed, false);
                            //add the journal entries
                            research.journalPageNumber = addToJournal(research.journalEntry);
                            didWork = true;
                            break;
                        }
                    }
                }
            }
            // Working and ResearchSelected are removed after all the work is done, so the
            // variables added during processing do not bring them back.
            removeVariables("Working");//clear it out - incase it got set out of order
            removeVariables("ResearchSelected");//removes all the research work
            hasPendingWorkToDo = false;//clear it out once added
        }


        //pulls from hypoliesis deck - find a match - do it - and add the times and strength back in
        //this is a little complicated because the three text boxes
        //1- Basic Description 
        //2- What part of the description is changed (not a change, but adds alibi or looses them)
        //3- Suspicion of events and motives (and what do it mean for hypothesis) 
        //return 0 not added 1 = added 2 = replaced
        private int addChangeHypothesis(int id)
        {
            PDAHypothesisData temp = new PDAHypothesisData();

            // Ids 3, 1 and 5 to 10 come back preselected, and processHypothesisChange clears that
            // flag if another hypothesis is already selected. Ids 2 and 4 keep whatever selection
            // the builder returned.
            if (id == 3)//train
            {
                temp = adjustHypothesis.TrainH3();
                temp.refId = 3;
                temp.isSelected = true;
            }
            else
                if (id == 4)
                {
                    temp = adjustHypothesis.TrainH4();
                    temp.refId = 4;
                }
                else
                    if (id == 2)//seems legit chk
                    {
                        temp = adjustHypothesis.TrainH2();
                        temp.refId = 2;
                    }
                    else
                        if (id == 1)//cynical chk
                        {
                            temp = adjustHypothesis.TrainH1();
                            temp.refId = 1;
                            temp.isSelected = true;
                        }else
                            //story maker item on a temp - to fetch all the story variables into one variable - use it through the rest processing
                            if (id == 5)//printH5 Story Update
                            {
                                temp = adjustHypothesis.WilliamDidIt(storedVariables);
                                temp.refId = 5;
                                temp.isSelected = true;
                            }
                            else
                                if (id == 6)//printH6
                                {
                                    temp = adjustHypothesis.MooreDidIt(storedVariables);
                                    temp.refId = 6;
                                    temp.isSelected = true;
                                }
                                else
                                    if (id == 7)//printH7 Story Update
                                    {
                                        temp = adjustHypothesis.HollyDidIt(storedVariables);
                                        temp.refId = 7;
                                        temp.isSelected = true;
                                    }else
                                        if (id == 8)//printh5 Alt
                                        {
                                            // Id 8 reuses refId 5, so it replaces the id 5
                                            // hypothesis instead of adding a second entry for the
                                            // same suspect.
                                            temp = adjustHypothesis.WilliamDidNotDoIt(storedVariables);
                                            temp.refId = 5;
                                            temp.isSelected = true;
                                        }
                                        else
                                            if (id == 9)//Moore No Alibi
                                            {
                                                // The result of this call is discarded, so it has no
                                                // effect on temp here.
                                                HollyHypothesisGeneric();
                                                temp = adjustHypothesis.MooreNoAlibi(storedVariables);
                                                // Id 9 reuses refId 6 and id 10 reuses refId 7, so
                                                // these alibi versions replace the earlier
                                                // hypotheses for the same suspect.
                                                temp.refId = 6;
                                                temp.isSelected = true;

                                            }
                                            else
                                                if (id == 10)//Holly No Alibi
                                                {
                                                    temp = adjustHypothesis.HollyNoAlibi(storedVariables);
                                                    temp.refId = 7;
                                                    temp.isSelected = true;
                                                }
            
            //null catch - should never happen
            if (temp.displayText != "")
            {
                return processHypothesisChange(temp);
            }

                return 0;

        }

        private PDAHypothesisData MooreHypothesisGeneric()
        {
            int currentStrength = 0;
            PDAHypothesisData tempHyp = new PDAHypothesisData();
            tempHyp.subject = "Moore caused the fire." ;

            if (checkForVariable("MooreNoAlibi", false))
            {
                if (checkForVariable("MooreNewAlibi", false))
                {
                    tempHyp.text1 = "He lied about having an alibi and was seen in the area before the fire.";
                    // currentStrength is computed but not used. The returned strength is always 1,
                    // whatever the alibi findings are.
                    currentStrength = 4;
                }
                else
                {
                    tempHyp.text1 = "He lied about having an alibi the night of the fire.";
                    currentStrength = 3;
                }
            }
            else
            {
                tempHyp.text1 = "He has an alibi - Holly - who was with him that night.";
                currentStrength = 0;
            }

            tempHyp.text2 = "He also has no motive because he gets nothing from the insurance settlement.";
            tempHyp.text3 = "However, my gut says he did it.";

            tempHyp.displayText = tempHyp.subject + Environment.NewLine + tempHyp.text1 + "  " + tempHyp.text2 + "  " + tempHyp.text3;
            tempHyp.strength = 1;//strong
            tempHyp.strengthText = adjustHypothesis.getRating(tempHyp.strength);
            tempHyp.variable = "MacKH2";
            return tempHyp;
        }

        //fixes the generic problem on H3
        private PDAHypothesisData HollyHypothesisGeneric()
        {
            int currentStrength = 0;
            PDAHypothesisData tempHyp = new PDAHypothesisData();
            tempHyp.subject = "Holly caused the fire.";

            if (checkForVariable("MooreNoAlibi", false))
            {
                if (checkForVariable("HollyNewAlibiB", false))
                {
                    // The alibi score runs from 0 to 3, with a stronger alibi scoring higher. The
                    // text without the Moore lie keeps 0.
                    currentStrength = 3;//add back in
                    tempHyp.text1 = "Although she lied about being with Moore, she does have an alibi.";
                }
                else
                {
                    if (checkForVariable("HollyNewAlibiA", false))
                    {
                        currentStrength = 2;
                        tempHyp.text1 = "Although she lied about being with Moore, she might have an alibi.";
                    }
                    else
                        if (checkForVariable("HollyClassSchedule", false))
                        {
                            currentStrength = 1;
                            tempHyp.text1 = "Holly lied about having an alibi with Moore but might have been with other students.";
                        }
                        else
                            tempHyp.text1 = "Holly lied about having an alibi with Moore.";
                }
            }
            else
                tempHyp.text1 = "Holly has an alibi.  She was with Moore.";
            //second one at the end is how strong the alibi  is -1 for the fact that no matter what- she should have no reason ot start the fire
            //third one is the opposite - has a lot of motive
            if (checkForVariable("HollyHasMoney", false))
            {
                if (checkForVariable("HollyEscort", false))
                {
                    tempHyp.text2 = "She makes a lot of money by being an escort.";
                    tempHyp.text3 = "I don't think she has any reason to be involved in the fire.";
                    // The money findings adjust the score: escort income adds 3, unexplained money
                    // subtracts 1, and no money adds 2. The raw score can therefore range from -1
                    // to 6.
                    currentStrength += 3;
                }
                else
                {
                    tempHyp.text2 = "She has a lot of money with limited income.";
                    tempHyp.text3 = "Her income makes her very suspecious.";
                    currentStrength--;
                }
            }
            else
            {
                tempHyp.text2 = "Yet - She has no motive and gains nothing from the fire.";
                tempHyp.text3 = "However, I don't trust her.";
                currentStrength += 2;//improved accuarcy
            }

            // The score is inverted so a higher strength means more suspicion. For example,
            // NewAlibiA (2) plus unexplained money (-1) gives 1, and 5 - 1 = 4.
            currentStrength = 5 - currentStrength;//0 - Strong - put it back into the count range after setting levels

            // This keeps the strength between 0 and 5. A raw 6 gives -1, which is raised to 0, and
            // a raw -1 gives 6, which is capped at 5.
            if (currentStrength > 5) currentStrength = 5;//set to top rating if over
            else
                if (currentStrength < 1) currentStrength = 0;

            tempHyp.displayText = tempHyp.subject + Environment.NewLine + tempHyp.text1 + "  " + tempHyp.text2 + "  " + tempHyp.text3;
            tempHyp.strength = currentStrength;//strong
            tempHyp.strengthText = adjustHypothesis.getRating(tempHyp.strength);
            tempHyp.variable = "MacKH3";
            tempHyp.refId = 7;
            return tempHyp;

        }
        //this is attached to the text for removing the name and since it's grabbing it one more time
        //it can be used to return the processed reference id (1-7) so that its quickly done

        private int processHypothesisChange(PDAHypothesisData temp)
        {
            Boolean hasMatch = false;
            Boolean hasDiffText = false;
            //find if id's match
            foreach (PDAHypothesisData pda in HypothesisList)
            {
                // Removing and then breaking at once avoids the exception that further enumeration
                // after a Remove would cause.
                if (pda.refId == temp.refId)
                {
                    hasMatch = true;
                    if (pda.displayText != temp.displayText)
                    {
                        hasDiffText = true;
                        HypothesisList.Remove(pda);
                        break;
                    }
                    //match  - no reason to do anything here - send back 0 - no change
                    break;
         
                }

            }

            //fix up the is Selected if new one has it
            if (temp.isSelected)
            {
                // This keeps at most one selection. A new hypothesis that arrives selected loses
                // the flag if any remaining entry is already selected. A replaced entry was
                // removed above, so it does not count.
                foreach (PDAHypothesisData pda in HypothesisList)
                {
                    if (pda.isSelected)//one is selected unless its from a remove is display text change - need to do this right here
                    {
                        temp.isSelected = false;//just an programming overlay
                    }
                }
            }

            if (hasMatch == false)
            {
                HypothesisList.Add(temp);
                reorderHypothesisList();//makes sure its in order
                return 1;
            }else{
                //replace
                if (hasDiffText == true)
                {
                    // The replacement is appended at the end, so after renumbering it moves to the
                    // last display position.
                    HypothesisList.Add(temp);
                    reorderHypothesisList();
                    return 2;
                }
                else
                    return 0;//no difference - but return value just in case
            
            }
        }
        private void reorderHypothesisList()
        {
            // Display order is renumbered from 1 in list order. This is why a displayOrder of 0
            // can only belong to a hypothesis that is not in the list.
            int count = 1;
            foreach (PDAHypothesisData pda in HypothesisList)
            {
                pda.displayOrder = count++;
            }

        }
        //adds the clear variables for ! variables
        private void addClearVariables()
        {
            foreach (PDAHypothesisData pda in HypothesisList)
            {
                if (pda.isSelected)
                    addVariables(pda.variable, false);
                else
                    removeVariables(pda.variable);
            }
        }
        //makes sure that there is one selected - if not, set to top one
        private void checkHypothisList()
        {
            if (HypothesisList.Count > 0)
            {
                int totalSelected = 0;
                foreach (PDAHypothesisData pda in HypothesisList)
                {
                    if (pda.isSelected) totalSelected++;
                }
                // Anything other than exactly one selection is reset, and the first hypothesis in
                // list order becomes the selected one.
                if ((totalSelected == 0) || (totalSelected > 1))
                {

                    foreach (PDAHypothesisData pda in HypothesisList)
                    {
                        //nothing has been selected - set first one
                        pda.isSelected = false;
                    }
                    foreach (PDAHypothesisData pda in HypothesisList)
                    {
                        //nothing has been selected - set first one
                        pda.isSelected = true;
                        break;//will only Top one - then remove
                    }
                }
            }
        }

        private Boolean findUseInversed(string name)
        {
            foreach (variableData d in storedVariables)
            {
                //if you find the variable - leave right away
                if (d.name == name)
                {
                    // The inverse check means the name is not set. Finding any copy of the name
                    // makes it false.
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Profile code

        //checks to see if the name - pulled from player or global exists
        // Solution = "Player Name" or "Global Name"
        //solution = Inverseif ! then it has to be the opposite - and if it's the name and not found, then invert it 
        public Boolean checkForVariable(String name, Boolean isNotMatch)
        {
            return findUseVariable(name, isNotMatch);
        }

        //old way = if can't find a var = emergency adjustments
        //new way - return filtered and used version at the point of pull
        //can used  all the variables and just check it for success vars
        //answers - it is being used for number and acceble value - and answers needs to be replaced with a adjusted version as well
        //answers could be reduced in length to legit seeming values
        public List<QuestionData> questionListAdjusted(List<QuestionData> questionList)
        {
            List<QuestionData> tempList = new List<QuestionData>();
            Boolean accpetable = true;
            // At most four acceptable questions are returned, and later questions are dropped even
            // if they qualify.
            int displayCount = 0;//put a limit is so that each one falls in one screen

            foreach (QuestionData qd in questionList)
            {
                accpetable = true;
                if (qd.variableAdded.Count > 0)
                {
                    foreach (VariableData v in qd.variableAdded)
                    {
                        if (v.isRequired == true)
                        {
                            // Only required variables are checked, and isNot flips the test to
                            // "must be absent". A question with no required variables is always
                            // accepted.
                            if (findUseVariable(v.variableName, v.isNot) == false) accpetable = false;
                        }
                    }
                }

                //add the item into the selected  list

                if (accpetable == true)
                {
                    displayCount++;
                    tempList.Add(qd);

     
                }
                // This check follows the add, so the list stops at exactly four entries. Questions
                // beyond the first four acceptable ones are never examined.
                if (displayCount >= 4) break;
            }
            return tempList;

        }
        #endregion

        #region Load data
        public void loadData()
        {
            GenericPair tempFind = new GenericPair();
            tempFind.id = 1;
            tempFind.text = "Police analysis of the fire shows that it was clearly an act of arson.  It also looks like the fire was started mainly to destroy the bottles of scotch, which is where the fire started.";
            masterDataList.Add(tempFind);
            tempFind = new GenericPair();
            tempFind.id = 2;
            tempFind.text = "Based on the insurance report and forensics, Moore had 85 cases of scotch stored in warehouse.";
            masterDataList.Add(tempFind);
                    
        }
        private void loadThreads()
        {
            //list type - goes thru and adds
            PDAThread tempThread = new PDAThread();
            //temp thread to hold settings before it's added
            //---------------------------------------------------------
            tempThread.id = 1;
            tempThread.personName = "Agent Dale Kyler";
            tempThread.displayText = "Sample Text for Testing";
            //add it to the master list	
            masterThreadList.Add(tempThread);
            //----------------------------------------------------------

            tempThread = new PDAThread();
            tempThread.id = 2;
            tempThread.personName = "Moore";
            tempThread.displayText = "I bought the shipment for $400K.";
            //add it to the master list	
            masterThreadList.Add(tempThread);
            //---------------------------------------------------------

            tempThread = new PDAThread();
            tempThread.id = 3;
            tempThread.personName = "Holly";
            tempThread.displayText = "I have a lot of money from a inheritence.";
            //add it to the master list	
            masterThreadList.Add(tempThread);
            //--------------------------------------------------------

            tempThread = new PDAThread();
            tempThread.id = 4;
            tempThread.personName = "Holly";
            tempThread.displayText = "I am a student.  I want to be a doctor.";
            //add it to the master list	
            masterThreadList.Add(tempThread);
            //--------------------------------------------------------

        }
        #endregion

        #region Debug
        public void debugDumpVars()
        {
            Console.WriteLine("Dump Start - " + currentStory.chapter + " *****************************");
            foreach (variableData vars in storedVariables)
            {
                Console.WriteLine("Var= " + vars.name);
            }
            Console.WriteLine("Dump End -----------------------------------");
        }
        #endregion

    }

}
