/*
 * Gathers the project's preferences, project info, sections, wall blocks and connection records in
 * one object, and rebuilds the first three from a SerializationInfo. Each part loads in its own
 * try block, so a failure shows a message box and loading goes on with the next part, leaving the
 * failed part null or partly filled.
 */
using System;
using System.Runtime.Serialization;
using Analysis;
using System.Collections.Generic;
using System.Windows.Forms;
 

namespace Serialize
{
    public class ObjectToSerialize
   {
        cPreferences preferences;
        cProjectInfo project;
        cSections sections;
        List<cWallBlocks> blocks;
        List<cConnectionRec> connRecs;
        public cPreferences Preferences
        {
            get { return preferences; }
            set { preferences = value;}

        }
        public cProjectInfo Project
        {
            get { return project; }
            set { project = value; }
        }

        public cSections Section
        {
            get { return sections; }
            set { sections = value; }
        }

        public List<cWallBlocks> Block
        {
            get { return blocks; }
            set { blocks = value; }
        }

        public List<cConnectionRec> ConnRec
        {
            get { return connRecs; }
            set { connRecs = value; }
        }


       /// <summary>
       /// Every part stays null until its property is set.
       /// </summary>
       public ObjectToSerialize()
        {
        }

        public ObjectToSerialize(SerializationInfo info, StreamingContext ctxt)
        {

            try
            {
                Preferences = (cPreferences)info.GetValue("Preference", typeof(cPreferences));
            }
           catch (Exception ex)
            {
               MessageBox.Show("Preferences error loading: " + ex.ToString());
            }

            try
            {
               Project = (cProjectInfo)info.GetValue("Project", typeof(cProjectInfo));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString()); 
            }

            try
            {
                int NumOfSections;
                cSection asection;
                string svalue;
                Section = new cSections();
                // Sections are read by count: a NumOfSections of 3 reads Section_0, Section_1 and
                // Section_2 as cSection objects, and if one fails, those read before it stay in
                // Section.
                NumOfSections = info.GetInt32("NumOfSections");
                for (int i = 0; i < NumOfSections; i++)
                {
                    svalue = "Section_" + Convert.ToString(i);
                    asection = (cSection)info.GetValue(svalue, typeof(cSection));
                    Section.Add(asection);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading Section" + ex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }

        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {

        }
    }


    /// <summary>
    /// Abstract base that gives derived types LoadObjectData and SaveObjectData hooks to override;
    /// by default both do nothing.
    /// </summary>
    public abstract class P1_ObjectToSerialize
    {
        public P1_ObjectToSerialize()
        {
        }
        public virtual void LoadObjectData(Serialize.cSaveItems items)
        {

        }

        public virtual void SaveObjectData(Serialize.cSaveItems items)
        {

        }
    }

}
