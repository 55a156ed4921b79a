/*
 * Moves the story data to and from XML with XmlSerializer, using one method for each data type.
 * The sample, scene, thread master and research loads read from the relative Content/XML folder.
 * Every save, and loadPDAData, uses a fixed absolute folder on drive C, so only PDA data saved
 * here is read back by this class.
 */
using System.IO;
using System.Xml.Serialization;

namespace StoryMakerWPF
{
    /// <summary>
    /// Each method opens and closes its own stream; a missing file or bad XML throws, and the load
    /// methods still close their stream on the way out.
    /// </summary>
    class FileIO
    {

        /// <summary>
        /// The name gets ".xml" added under Content/XML, relative to the working directory, so
        /// "intro" opens Content/XML/intro.xml; FileShare.Read allows other readers while it is
        /// open.
        /// </summary>
        public SampleData loadData(string fileName)
        {
            using FileStream fs = new FileStream("Content/XML/" + fileName + ".xml", FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer reader = new XmlSerializer(typeof(SampleData));

            return (SampleData)reader.Deserialize(fs);
        }

		public SceneData loadDataScene(string fileName)
        {
            using FileStream fs = new FileStream("Content/XML/" + fileName + ".xml", FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer reader = new XmlSerializer(typeof(SceneData));

            return (SceneData)reader.Deserialize(fs);
        }

        /// <summary>
        /// These two masters use fixed file names, so they take no name parameter.
        /// </summary>
        public ThreadSaveList loadThreadMaster()
        {
            using FileStream fs = new FileStream("Content/XML/threadMasterList.xml", FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer reader = new XmlSerializer(typeof(ThreadSaveList));

            return (ThreadSaveList)reader.Deserialize(fs);
        }

        public ResearchSaveList loadResearchMaster()
        {
            using FileStream fs = new FileStream("Content/XML/ResearchList.xml", FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer reader = new XmlSerializer(typeof(ResearchSaveList));

            return (ResearchSaveList)reader.Deserialize(fs);
        }

        public void saveData(SampleData sampleData, string fileName)
        {
            // FileMode.Create overwrites an existing file of the same name; the folder has to
            // exist already or the constructor throws DirectoryNotFoundException.
            FileStream fs = new FileStream("C:\\FBIGameXML\\" + fileName + ".xml", FileMode.Create, FileAccess.Write, FileShare.Write);
            XmlSerializer writer = new XmlSerializer(typeof(SampleData));

            writer.Serialize(fs, sampleData);

            fs.Close();
        }

        public void saveResearchData(ResearchSaveList rList, string fileName)
        {
            FileStream fs = new FileStream("C:\\FBIGameXML\\" + fileName + ".xml", FileMode.Create, FileAccess.Write, FileShare.Write);
            XmlSerializer writer = new XmlSerializer(typeof(ResearchSaveList));

            writer.Serialize(fs, rList);

            fs.Close();
        }

        public void saveDataScene(SceneData sceneData, string fileName)
        {
            FileStream fs = new FileStream("C:\\FBIGameXML\\" + fileName + ".xml", FileMode.Create, FileAccess.Write, FileShare.Write);
            XmlSerializer writer = new XmlSerializer(typeof(SceneData));

            writer.Serialize(fs, sceneData);

            fs.Close();
        }

		public void savePDAData(StoryGameEngineV1.PDAData myPDAData, string fileName)
        {
            FileStream fs = new FileStream("C:\\FBIGameXML\\" + fileName + ".xml", FileMode.Create, FileAccess.Write, FileShare.Write);
            XmlSerializer writer = new XmlSerializer(typeof(StoryGameEngineV1.PDAData));

            writer.Serialize(fs, myPDAData);

            fs.Close();
        }

        /// <summary>
        /// Reads from the save folder rather than Content/XML, so it pairs with savePDAData.
        /// </summary>
        public StoryGameEngineV1.PDAData loadPDAData(string fileName)
        {
            using FileStream fs = new FileStream("C:\\FBIGameXML\\" + fileName + ".xml", FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer reader = new XmlSerializer(typeof(StoryGameEngineV1.PDAData));

            return (StoryGameEngineV1.PDAData)reader.Deserialize(fs);
        }

    }
}
