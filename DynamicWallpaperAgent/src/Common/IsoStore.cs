/*
 * Wraps one IsolatedStorageFile so callers read a text file as a list of lines and write text,
 * lists or streams back, each call opening and closing the file it touches. WriteText,
 * WriteListToFile and AppendText all go through Write, differing only in the text they build and
 * in replacing versus appending. A list survives a round trip through WriteListToFile and
 * ReadFromFile because every item is written followed by a newline and read back one per line.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Reads and writes the app's text files in isolated storage, one item a line.
    /// </summary>
    public class IsoStore
    {
        private IsolatedStorageFile store;

        public IsoStore(IsolatedStorageFile store)
        {
            this.store = store;
        }

        //Lines of the file, empty when it is missing
        public List<string> ReadFromFile(string fileName)
        {
            List<string> lines = new List<string>();
            // A missing file and an empty file both give an empty list, so callers cannot tell
            // them apart.
            if (!store.FileExists(fileName))
            {
                return lines;
            }
            using (StreamReader reader = new StreamReader(store.OpenFile(fileName, FileMode.Open, FileAccess.Read)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }
            return lines;
        }

        public void WriteText(string text, string fileName)
        {
            Write(text, fileName, FileMode.Create);
        }

        public void WriteListToFile(List<string> list, string fileName)
        {
            // Example: ["a", "b"] is written as "a\nb\n", which ReadFromFile reads back as the
            // same two lines; an empty list writes an empty file, which reads back as no lines
            // rather than one empty line.
            WriteText(list.Count == 0 ? "" : string.Join("\n", list) + "\n", fileName);
        }

        public void AppendText(string text, string fileName)
        {
            // The newline ends the appended item, so a later append or ReadFromFile sees it as a
            // line of its own; FileMode.Append also creates the file when it is missing.
            Write(text + "\n", fileName, FileMode.Append);
        }

        //Copies a stream into the file, making its folder when needed
        public void WriteStream(Stream source, string fileName)
        {
            // CreateDirectory does nothing when the folder already exists, so this can run on
            // every write; FileMode.Create then replaces any older file of the same name.
            store.CreateDirectory(Path.GetDirectoryName(fileName));
            using (Stream file = store.OpenFile(fileName, FileMode.Create))
            {
                source.CopyTo(file);
            }
        }

        public void DeleteFile(string fileName)
        {
            if (store.FileExists(fileName))
            {
                store.DeleteFile(fileName);
            }
        }

        //Deletes every file in the directory but the one named keep
        public void CleanDirectory(string directory, string keep)
        {
            if (!store.DirectoryExists(directory))
            {
                return;
            }
            // GetFileNames gives bare file names without the folder, so keep is compared against a
            // bare name and the folder is joined back on to delete; sub-folders are not touched.
            foreach (string fileName in store.GetFileNames(directory + "/*"))
            {
                if (fileName != keep)
                {
                    store.DeleteFile(directory + "/" + fileName);
                }
            }
        }

        private void Write(string text, string fileName, FileMode mode)
        {
            using (StreamWriter writer = new StreamWriter(store.OpenFile(fileName, mode)))
            {
                writer.Write(text);
            }
        }
    }
}
