/*
 * Keeps a VariableBank as four rotating save copies, each XML scrambled by a per-character XOR
 * with Config.key and stored compressed through CLZF as a .zip. SaveData and LoadData both first
 * expand every .zip to a plain copy, then TestFileVersion sorts the plain copies by
 * version-and-counter suffix into versionNumList, oldest first. SaveData writes a new copy,
 * overwrites or deletes older ones and compresses them all again; LoadData tries copies newest
 * first, then deletes the plain ones so only archives remain. The constructor publishes the
 * instance through Current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;

public class DataHandler
{

	/// <summary>
	/// Set by every constructor call, so it refers to the most recently created handler.
	/// </summary>
	public static DataHandler Current { get; private set; }

	public DataHandler()
	{
		// Every path below is fileLocation plus "/" plus a name, so all copies and archives sit
		// flat in this one folder.
		fileLocation = Application.persistentDataPath + "/_Data";
		if (!File.Exists (fileLocation))
			Directory.CreateDirectory (fileLocation);

		Current = this;
	}

	private string fileLocation;
	private string versionName;

	/// <summary>
	/// Filters treat a name containing this prefix as a plain copy unless it also contains "zip";
	/// copies are named prefix_major_minor_patch_counter.
	/// </summary>
	private string fileName = "SkeeBallNew";

	/// <summary>
	/// Suffixes after the prefix, such as "1_2_0_3", refilled oldest first by each TestFileVersion
	/// call.
	/// </summary>
	List<string> versionNumList = new List<string>();
	
	#region Save
	public void SaveData (VariableBank variableBank) 
	{
		// "1.2" becomes "1_2_0"; a name that normalizes to empty falls back to "1_0_1".
		versionName = VersionNameHandler(Config.versionName);
		if(versionName == null || string.Empty.Equals(versionName))
			versionName = VersionNameHandler("1.0.1");

		// TestFileVersion only looks at plain copies, so the archives must be expanded first.
		UnZipFiles ();
		TestFileVersion();
		
		if(versionNumList.Count > 0)
		{
			//比较最新文件
			string lastFileName = versionNumList [versionNumList.Count - 1];
			
			//同一版本
			if(lastFileName.Contains(versionName))
			{
				int curIndex = lastFileName.LastIndexOf("_");
				// The counter follows the last underscore: "1_2_0_3" gives 3, so the new copy ends
				// in _4.
				int curNum = int.Parse(lastFileName.Substring(curIndex + 1, lastFileName.Length - 1 - curIndex));
				curNum = curNum + 1;
				
				string host = fileName + "_" + versionName + "_" + curNum;
				if(!CreateToFile(host, variableBank))
					return;
				
				// The previous newest copy is overwritten, so the two newest copies hold the same
				// data.
				CopyToFile(host, fileName + "_" + lastFileName);
				
				// Deleting one copy keeps the count at four, which TestFileVersion indexes next
				// time. With _0 to _3 of one version, _4 is written, _3 overwritten and _2
				// deleted.
				string beforeLastFileName = versionNumList[versionNumList.Count - 2];
				if(beforeLastFileName.Contains(versionName))
				{
					DeleteToFile(fileLocation + "/" + fileName + "_" + beforeLastFileName);
				}
				else
				{
					DeleteToFile(fileLocation + "/" + fileName + "_" + versionNumList[0]);
				}
			}
			
			else
			{
				// A new version restarts the counter at 1; deleting the second newest keeps four
				// copies.
				string host = fileName + "_" + versionName + "_" + 1;
				if(!CreateToFile(host, variableBank))
					return;
				DeleteToFile(fileLocation + "/" + fileName + "_" + versionNumList[versionNumList.Count - 2]);
			}
			
		}
		else
		{
			// First save: counter 0, copied to counters 1 to 3 so four copies exist.
			string host = fileName + "_" + versionName + "_" + 0;
			if(!CreateToFile(host, variableBank))
				return;
			
			FileInfo fileInfo = new FileInfo (fileLocation + "/" + host);
			for(int i = 1; i< 4; i++)
				fileInfo.CopyTo(fileLocation + "/" + fileName + "_" + versionName + "_" + i);
		}
		
		ZipFiles ();
	}
	
	private void CopyToFile(string sourceFileName, string targetFileName)
	{
		FileInfo curFileInfo = new FileInfo (fileLocation + "/" + sourceFileName);
		curFileInfo.CopyTo(fileLocation + "/" + targetFileName, true);
	}
	
	/// <summary>
	/// Serializes to XML, then scrambles the file in place. Errors are only logged; on one the plain
	/// copies are removed and false is returned, so the saved .zip files stay as they were.
	/// </summary>
	private bool CreateToFile (string realFileName, VariableBank variableBank)
	{
		StreamWriter writer = null;
		try {
			using (writer = new StreamWriter (fileLocation + "/" + realFileName, false)) {
				XmlSerializer serializer = new XmlSerializer (typeof(VariableBank));
				serializer.Serialize (writer, variableBank);
			}
			// The using block has already closed the writer, since EncryptionToFile reopens this
			// path to read and rewrite it.
			EncryptionToFile(fileLocation + "/" + realFileName);
			return true;
		} catch (Exception ex) {
			Debug.Log (ex.StackTrace);			
			DeleteFilesWithoutZip ();
			return false;
		} finally {
			if (writer != null) 
				writer.Close ();
		}
	}
	
	//加解密,不对xml文件中字符进行逐个比较，直接转换成string存储比较
	private void EncryptionToFile(string path)
	{
		StreamReader reader = null;
		StreamWriter writer = null;
		try
		{
			string textStr = string.Empty;
			// All text is read and scrambled before the writer opens, because opening it with
			// append false truncates the file.
			using(reader = new StreamReader(path))
			{
				string text = reader.ReadToEnd();
				// Scrambling and unscrambling are the same operation, so this serves both after
				// saving and before reading.
				textStr = encryptDecryptStr(text, Config.key);
			}
			
			
			using(writer = new StreamWriter(path, false))
			{
				writer.Write(textStr);
                writer.Flush();
            }
			
		}
		catch (Exception ex) {
			Debug.Log (ex.StackTrace);			
		} finally {
			if (reader != null) 
				reader.Close ();
			
			if (writer != null) 
				writer.Close ();
		}
	}
	
	/// <summary>
	/// Each character is XORed, so any text comes back whole; ASCII text scrambles as its bytes did.
	/// </summary>
	private string encryptDecryptStr(string text, byte key)
	{
		char[] bs = text.ToCharArray();
		for(int i = 0; i < bs.Length; i++)
		{
			// A char has 16 bits, so XOR with the byte key changes only the low 8.
			bs[i] = (char)(bs[i] ^ key);
		}
	    return new string(bs);
	}
	
	private void DeleteToFile(string path)
	{
		// Removes the plain copy and its .zip, whichever exist.
		FileInfo fileInfo1 = new FileInfo (path);
		if(fileInfo1.Exists)
			fileInfo1.Delete();
		
		FileInfo fileInfo2 = new FileInfo (path + ".zip");
		if(fileInfo2.Exists)
			fileInfo2.Delete();
	}
	
	//删除无效文件
	public void DeleteFilesWithoutZip()
	{
		// Archives and files without the prefix are left alone; runs after a failed write and at
		// the end of LoadData.
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				if (!file.Name.Contains ("zip") && file.Name.Contains(fileName))
					file.Delete ();
			}
		}
	}
	#endregion
	
	#region Read
	/// <summary>
	/// Tries the files in argument order, returning the first that unscrambles and deserializes;
	/// each failure is logged before the next is tried. Each attempt rewrites its plain file in
	/// place, which LoadData then deletes.
	/// </summary>
	private VariableBank ReadToFile (string versionName1, string versionName2, string versionName3, string versionName4)
	{
		StreamReader reader = null;
		VariableBank variableBank = null;
		try {
			EncryptionToFile(fileLocation + "/" + versionName1);
			XmlSerializer serializer = new XmlSerializer (typeof(VariableBank));
			using (reader = new StreamReader (fileLocation + "/" + versionName1)) {
				variableBank = serializer.Deserialize (reader) as VariableBank;
			}
		} 
		catch (Exception ex) {
			Debug.Log (ex.StackTrace);
			StreamReader reader2 = null;
			try {
				EncryptionToFile(fileLocation + "/" + versionName2);
				XmlSerializer serializer = new XmlSerializer (typeof(VariableBank));
				using (reader2 = new StreamReader (fileLocation + "/" + versionName2)) {
					variableBank = serializer.Deserialize (reader2) as VariableBank;
				}
			} catch (Exception ex2) {
				Debug.Log (ex2.StackTrace);
				StreamReader reader3 = null;
				try {
					EncryptionToFile(fileLocation + "/" + versionName3);
					XmlSerializer serializer = new XmlSerializer (typeof(VariableBank));
					using (reader3 = new StreamReader (fileLocation + "/" + versionName3)) {
						variableBank = serializer.Deserialize (reader3) as VariableBank;
					}
				} catch (Exception ex3) {
					Debug.Log (ex3.StackTrace);
					StreamReader reader4 = null;
					try {
						EncryptionToFile(fileLocation + "/" + versionName4);
						XmlSerializer serializer = new XmlSerializer (typeof(VariableBank));
						using (reader4 = new StreamReader (fileLocation + "/" + versionName4)) {
							variableBank = serializer.Deserialize (reader4) as VariableBank;
						}
					} catch (Exception ex4) {
						Debug.Log (ex4.StackTrace);
					}
					finally {
						if (reader4 != null)
							reader4.Close ();
					}
                }
				finally {
					if (reader3 != null)
						reader3.Close ();
				}
			} 
			finally {
				if (reader2 != null)
					reader2.Close ();
			}
		} finally {
			if (reader != null)
				reader.Close ();
		}
		
		return variableBank;
	}

	public VariableBank LoadData ()
	{
		VariableBank variableBank = null;
 
		UnZipFiles ();
		TestFileVersion ();
		
		if(versionNumList.Count > 0)
		{
			// Names follow versionNumList order, so files[3], the newest copy, is tried first.
			string[] files = new string[versionNumList.Count]; 
			for(int i = 0; i < versionNumList.Count; i++)
			{
				string versionStr = versionNumList[i];
				files[i] = fileName + "_" + versionStr;				
			}
			 
			variableBank = ReadToFile(files[3], files[2], files[1], files[0]);
		}
		
		// Only archives remain, whether or not a copy was read.
		DeleteFilesWithoutZip ();
			
		return variableBank;
	}
	
	private string VersionNameHandler(string versionName)
	{
		string newVersionName = string.Empty;
		// "2" becomes "2.0.0" and "1.3" becomes "1.3.0"; three parts stay, any other count leaves
		// the name empty.
		if(versionName.Length == 1)
		{
			newVersionName = versionName + ".0.0";
		}
		
		else
		{
			string[] tempStr = versionName.Split(new Char[]{'.'});
			if(tempStr.Length == 2)
				newVersionName = versionName + ".0";
			else if(tempStr.Length == 3)
				newVersionName = versionName;
		}
		
		newVersionName = newVersionName.Replace(".", "_");
		return newVersionName;
	}
	
	#endregion
	
	/// <summary>
	/// Sorts the plain copies oldest first into versionNumList by pairwise CompareArrays calls; it
	/// reads positions 0 to 3 of allFileVersions, so four plain copies are expected.
	/// </summary>
	private void TestFileVersion ()
	{
		versionNumList.Clear ();
		
		Dictionary<string[], string> fileNameDic = new Dictionary<string[], string>();
		
		List<string[]> allFileVersions = new List<string[]>();
		
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				if (!file.Name.Contains ("zip") && file.Name.Contains(fileName))
				{
					// The first underscore ends the prefix, so "SkeeBallNew_1_2_0_3" yields parts
					// 1, 2, 0, 3.
					int index = file.Name.IndexOf("_");
					
					string nameStr = file.Name.Substring(index + 1);
					string[] tempNames = nameStr.Split(new Char[]{'_'});
					allFileVersions.Add(tempNames);
					// Keyed by the array reference itself, so arrays taken from allFileVersions
					// below find their suffix again.
					fileNameDic.Add(tempNames,file.Name.Replace(fileName + "_", string.Empty));
				}
					
			}
			
			string[] minNum1,minNum2;
			// The smaller of entries 0 and 1 and of entries 2 and 3 are compared, and the smaller
			// of those is oldest overall; on a tie the second argument wins.
			if(CompareArrays(allFileVersions[0],allFileVersions[1]))
				minNum1 = allFileVersions[0];
			else
				minNum1 = allFileVersions[1];
			
			if(CompareArrays(allFileVersions[2],allFileVersions[3]))
				minNum2 = allFileVersions[2];
			else
				minNum2 = allFileVersions[3];
			
			if(CompareArrays(minNum1,minNum2))
			{
				versionNumList.Add(fileNameDic[minNum1]);
				allFileVersions.Remove(minNum1);
			}
			else
			{
				versionNumList.Add(fileNameDic[minNum2]);
				allFileVersions.Remove(minNum2);
			}
			
			
			if(CompareArrays(allFileVersions[0],allFileVersions[1]))
				minNum1 = allFileVersions[0];
			else
				minNum1 = allFileVersions[1];
			
			if(CompareArrays(minNum1,allFileVersions[2]))
			{
				versionNumList.Add(fileNameDic[minNum1]);
				allFileVersions.Remove(minNum1);
			}
			else
			{
				versionNumList.Add(fileNameDic[allFileVersions[2]]);
				allFileVersions.Remove(allFileVersions[2]);
			}
			
			if(CompareArrays(allFileVersions[0],allFileVersions[1]))
			{
				versionNumList.Add(fileNameDic[allFileVersions[0]]);
				allFileVersions.Remove(allFileVersions[0]);
			}
			
			else
			{
				versionNumList.Add(fileNameDic[allFileVersions[1]]);
				allFileVersions.Remove(allFileVersions[1]);
			}
			// The one entry left is the newest copy.
			versionNumList.Add(fileNameDic[allFileVersions[0]]);
		}
	}
	
	//比较两个数组大小
	private bool CompareArrays(string[] array1, string[] array2)
	{
		// Compares part by part as integers, so 10 sorts above 2; true only when array1 is
		// strictly smaller, false when equal.
		for(int i =0 ; i < array1.Length; i++)
		{
			if(int.Parse(array1[i]) < int.Parse(array2[i]))
				return true;
			if(int.Parse(array1[i]) > int.Parse(array2[i]))
				return false;
		}
		
		return false;
	}
	
	
	public void ZipFiles ()
	{
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				if (!file.Name.Contains ("zip") && file.Name.Contains(fileName))
				{
					// The archive name is the plain name plus ".zip", which UnZipFiles strips
					// again.
					ZipFile (file.FullName, file.FullName + ".zip");
					file.Delete ();
				}
					
			}
		}
	}
	
	public void UnZipFiles ()
	{
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				// Each archive's content is written to its name without ".zip"; the archives are
				// kept.
				if (file.FullName.Contains (fileName) && file.Name.Contains ("zip"))
					UnZip (file.FullName, fileLocation, file.Name.Replace (".zip", string.Empty));
			}
		}
	}
	
	/// <summary>
	/// True as soon as any file name lacks "New"; a missing or empty folder gives false.
	/// </summary>
	public bool isConvert()
	{
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				if (!file.Name.Contains ("New"))
					return true;
			}
		}
		
		return false;
	}
	
	//转换临时方法
	public void OldConvertZipFiles ()
	{
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				// Every file in the folder is XORed in place, before the name filter below.
				EncryptionToFile(fileLocation + "/" + file.Name);
				
				if (!file.Name.Contains ("zip") && file.Name.Contains(fileName.Replace("New", string.Empty)))
				{
					// Inserts "New" before the first underscore: "SkeeBall_1_0_0_2" is written as
					// "SkeeBallNew_1_0_0_2.zip".
					int index = file.Name.IndexOf("_");
					string fName = file.Name.Substring(0, index);
					string fName2 = file.Name.Substring(index);
					
					ZipFile (file.FullName, fileLocation + "/" + fName + "New" + fName2 + ".zip");
					file.Delete ();
				}
					
			}
		}
	}
	
	//转换临时方法
	public void UnOldZipFiles ()
	{
		// Treats every file in the folder as a password-protected zip, extracts it there and
		// deletes the archive.
		DirectoryInfo dirInfo = new DirectoryInfo (fileLocation); 
		if (dirInfo.Exists && dirInfo.GetFiles ().Length > 0) {
			foreach (FileInfo file in dirInfo.GetFiles()) {
				UnZip (file.FullName, fileLocation);
				file.Delete();
			}
		}
	}

	public void ZipFile (string fileToZip, string zipedFile)
	{
		if (File.Exists (fileToZip)) {
			byte[] bytes	= File.ReadAllBytes(fileToZip);
			byte[] newBytes	= CLZF.Compress(bytes);
			File.WriteAllBytes(zipedFile, newBytes);
		}
	}
	
	public void UnZip (string fileToUnZip, string unZipDestination, string fileName)
	{
		if (File.Exists (fileToUnZip)) {
			byte[] bytes		= File.ReadAllBytes(fileToUnZip);
			byte[] newBytes		= CLZF.Decompress(bytes);
			File.WriteAllBytes(unZipDestination + "/" + fileName, newBytes);
		}
	}

	/// <summary>
	/// Writes fileToZip as one password-protected entry named fileName, blockSize bytes at a time.
	/// </summary>
	public void ZipFile (string fileToZip, string zipedFile, int compressionLevel, int blockSize, string fileName)
	{
		if (File.Exists (fileToZip)) {
			FileStream fileStreamEn = new FileStream (fileToZip, FileMode.Open, FileAccess.Read);
			FileStream fileStreamDe = File.Create (zipedFile);
			ZipOutputStream zipStream = new ZipOutputStream (fileStreamDe);
			zipStream.Password = "<zip-password>";
			ZipEntry ent = new ZipEntry (fileName);
			zipStream.PutNextEntry (ent);
			zipStream.SetLevel (compressionLevel);
			byte[] buffer = new byte[blockSize];
			int size = fileStreamEn.Read (buffer, 0, buffer.Length);
			zipStream.Write (buffer, 0, size);
			try {
				// size totals the bytes read; the loop ends when it reaches the source length.
				while (size < fileStreamEn.Length) {
					int sizeBytes = fileStreamEn.Read (buffer, 0, buffer.Length);
					zipStream.Write (buffer, 0, sizeBytes);
					size += sizeBytes;
				}
			} catch (System.Exception ex) {
				Debug.Log (ex.StackTrace);			
			} finally {
				zipStream.Finish ();
				zipStream.Close ();
				fileStreamEn.Close ();
			}
		}
	}

	public static void UnZip (string fileToUnZip, string unZipDestination)
	{
		using (ZipInputStream zipStream = new ZipInputStream (File.OpenRead (fileToUnZip))) {
			zipStream.Password = "<zip-password>";
			ZipEntry ent;
			while ((ent = zipStream.GetNextEntry ()) != null) {
				unZipDestination += "/";
				// GetFileName drops folder parts, so entries land directly in the destination;
				// directory entries give an empty name and are skipped.
				string currFileName = System.IO.Path.GetFileName (ent.Name);
				Directory.CreateDirectory (unZipDestination);
				if (currFileName != string.Empty) {
					using (FileStream fileStream = File.Create (unZipDestination + currFileName)) {
						int size = 2048;
						byte[] data = new byte[2048];
						while (true) {
							size = zipStream.Read (data, 0, data.Length);
							if (size > 0)
								fileStream.Write (data, 0, size);
							else
								break;
						}
					}
				}
			}
		}
	}

}
