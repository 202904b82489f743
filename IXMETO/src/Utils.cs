using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;


using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IXMETO
{
	class Utils
	{
		public static App GetApp()
		{
			return (App)Xamarin.Forms.Application.Current;
		}
		public static void InitAd(AccountType accountType, AdMobView ad, string adUnitId)
		{
			if (!IsPremiumAccountType(accountType))
			{
				ad.AdUnitId = adUnitId;
				ad.IsVisible = true;
			}
		}

		public static AccountType CheckPremiumView(Label upgradeBtn, AdMobView ad)
		{
			// check if premium account
			AccountType accountType = GetApp().getAccountType();
			if (accountType.Equals(AccountType.Premium))
			{
				if (upgradeBtn != null)
				{
					upgradeBtn.IsVisible = false;
				}
				if (ad != null)
				{
					ad.IsVisible = false;
				}
			}
			return accountType;
		}

		public static string StripPosition(string thePosition)
		{
			String position;
			if (thePosition.Contains("~"))
			{
				position = thePosition.Split('~')[1];
			}
			else
			{
				position = thePosition;
			}
			return position;
		}

		// SPORTS //////////////////////////////////////////////////////

		public static void DownloadSportsFile(string fantasyOperator, Action<string> OnDownloadComplete)
		{
            String remoteResource = System.IO.Path.Combine(fantasyOperator, Settings.sports_file);
            String localFileName = Path.Combine(GetDataFolder(false), remoteResource);

			FileDownloader.DownloadFileAsyc(Path.Combine(GetIXMETO_URL(), remoteResource), localFileName,
				(data) =>
				{
					OnDownloadComplete(fantasyOperator);
				});
        }

		public static String ConvertDKGameEstToLocalTime(String game, Boolean filenameFormat = false)
		{
			// Text that does not parse comes back as it was, prefix and all.
			String original = game;
			try
			{
				DateTime now = DateTime.Now;
				int dkGameTimezone_ESToffset = 5;
				// EDT runs from the second Sunday in March to the first Sunday in November
				if (now.Month > 3 && now.Month < 11)
				{
					dkGameTimezone_ESToffset = 4;
				}
				else if (now.Month == 3 && now.Day >= 8 + (7 - (int)new DateTime(now.Year, 3, 1).DayOfWeek) % 7)
				{
					dkGameTimezone_ESToffset = 4;
				}
				else if (now.Month == 11 && now.Day < 1 + (7 - (int)new DateTime(now.Year, 11, 1).DayOfWeek) % 7)
				{
					dkGameTimezone_ESToffset = 4;
				}

				// extract prefix, if existing)
				string prefix = "";
				if (game.IndexOf("IXMETO_") == 0)
				{
					prefix = "IXMETO_";
					game = game.Substring(7);
				}
				else if (game.IndexOf("*") == 0)
				{
					prefix = "*";
					game = game.Substring(1);
				}

				char separator = filenameFormat ? '_' : ' ';

				// grab year
				int year = now.Year;

				// grab month and date
				int index = game.IndexOf(separator);
                // The file-name form separates month and day with '_' too, so skip past "MM_" to
                // reach the separator after the day. The date digits must be two wide; e.g.
                // "03_05_0705pm ..." gives index 2+3=5.
                if (filenameFormat) index += 3;
				String[] gameNameParts = filenameFormat ? game.Substring(0, index).Split('_') : game.Substring(0, index).Split('/');

				// extract start time and convert to local time
				String gameTime = game.Substring(index + 1);
				index = gameTime.IndexOf(separator);
				String gameNameBody = gameTime.Substring(index + 1);

				// extract am/pm
				String startTimeAmPm = gameTime.Substring(index - 2, 2);

				gameTime = gameTime.Substring(0, index - 2);

                int month = Convert.ToInt32(gameNameParts[0]);
                int day = Convert.ToInt32(gameNameParts[1]);

                gameTime = gameTime.Replace(":", "");
				int hour, min;
				// After the colon is removed, a 3-digit time is H+MM and a 4-digit time is HH+MM;
				// e.g. "705" gives 7:05 and "1130" gives 11:30.
				if (gameTime.Length == 3)
				{
					hour = Convert.ToInt32(gameTime.Substring(0, 1));
					min = Convert.ToInt32(gameTime.Substring(1, 2));
				}
				else
				{
					hour = Convert.ToInt32(gameTime.Substring(0, 2));
					min = Convert.ToInt32(gameTime.Substring(2, 2));
				}
				// 12pm stays at 12; 12am is midnight, hour 0.
				if (hour < 12 && startTimeAmPm.Equals("pm", StringComparison.CurrentCultureIgnoreCase)) hour += 12;
				else if (hour == 12 && startTimeAmPm.Equals("am", StringComparison.CurrentCultureIgnoreCase)) hour = 0;

				// cross year if new year falls before current month
				if (now.Month == 12 && Convert.ToInt32(month) != now.Month) year += 1;

				// convert hosted time to UTC
				DateTime gameDateTimeUTC = DateTime.Parse(String.Format("{0}-{1}-{2}T{3}:{4}:00.0-0{5}:00",
					year,
					month.ToString("D2"),
					day.ToString("D2"),
					hour.ToString("D2"),
					min.ToString("D2"),
					dkGameTimezone_ESToffset));

				// convert to local DateTime from UTC
				DateTime localGameTime = gameDateTimeUTC.ToLocalTime();

				// reformat hour and am/pm
				int hour12 = localGameTime.Hour;
				if (hour12 > 12)
				{
					hour12 -= 12;
					startTimeAmPm = "pm";
				}
				else if (hour12 == 12)
				{
					startTimeAmPm = "pm";
				}
				else
				{
					startTimeAmPm = "am";
				}

				if (filenameFormat)
				{
					return prefix + localGameTime.Month.ToString("D2") + "_" + localGameTime.Day.ToString("D2") + "_" + hour12.ToString("D2") + localGameTime.Minute.ToString("D2") + startTimeAmPm + separator + gameNameBody;
				} 
				else
				{
					return prefix + localGameTime.Month.ToString("D") + "/" + localGameTime.Day.ToString("D") + " " + hour12.ToString("D") + ":" + localGameTime.Minute.ToString("D2") + startTimeAmPm + " " + gameNameBody;
				}
			} catch (Exception ex)
			{

			}
			return original;
		}

		// GAMES ///////////////////////////////////////////////////////
        public static void DownloadGamesFile(string fantasyOperator, string league, Action<string> OnDownloadComplete)
        {
			String remoteResource = Path.Combine(fantasyOperator, league, Settings.games_file);
            String localFileName = Path.Combine(GetDataFolder(false), remoteResource);

			FileDownloader.DownloadFileAsyc(GetIXMETO_URL() + "/" + remoteResource, localFileName,
				(data) =>
				{
					OnDownloadComplete(league);
				});
        }

		public static List<League> LoadLeagues(string fantasyOperator, string localFilename)
		{
			List<League> leagues = new List<League> { };
			try
			{
				foreach (string line in LoadFile(fantasyOperator, "", localFilename))
				{
					if (!string.IsNullOrEmpty(line))
					{
						string[] theData = line.Split(',');
						if (theData.Length == 3)
						{
							leagues.Add(new League(theData[0], theData[1], "N", theData[2]));
						}
						else if (theData.Length == 4)
						{
							leagues.Add(new League(theData[0], theData[1], theData[2], theData[3]));
						}
					}
				}
            }
            catch (Exception ex)
            {
            }
            return leagues;
        }

		public static void LoadSlates(string fantasyOperator, string league, string filename, List<Slate> games, Dictionary<string, string> regularGameProperties, Dictionary<string, string> singleGameProperties)
		{
			try
			{
				string GamePropertyConstant = Settings.game_property;
                string GameURLConstant = Settings.game_url;
                foreach (string line in LoadFile(fantasyOperator, league, filename))
				{
					string[] fields = line.Split(',');
					if (fields.Length > 4 && fields[3].Equals(GamePropertyConstant))
					{
						switch (fields[4])
						{
							case "R":
								regularGameProperties.Add(fields[0], fields[1]);
								continue;
							case "S":
								singleGameProperties.Add(fields[0], fields[1]);
								continue;
						}
					}
					else if (fields.Length > 5 && fields[3].Equals(GameURLConstant))
					{
						Slate newGame = new Slate(fields[0], fields[1], fields[2], fields[4], fields[5]);
                        games.Add(newGame);
					}
				}

				// sort by earlist game
				games.Sort(delegate (Slate game1, Slate game2)
				{
					return Slate.Sort(game1, game2);
				});
			}
			catch (Exception ex)
			{
            }
		}

		public static List<string> ReadGames(string fantasyOperator, string league)
		{
			try
			{
				IEnumerable<string> gameLines = LoadFile(fantasyOperator, league, Settings.games_file);
				List<string> games = new List<string> { };
                foreach (string line in gameLines)
                {
                    string[] fields = line.Split(',');

					if (fields.Length >= 4)
					{
						if (fields[3].Equals("U"))
						{
							games.Add(fields[0].Substring(fields[0].LastIndexOf("/") + 1));
						}
					}
                }
                return games;
            }
            catch (Exception ex)
            {
            }
            return null;
		}

		// PLAYERS /////////////////////////////////////////////////////

		public static void RefreshPlayerList(string fantasyOperator, string sport, Slate slate, string positions, string playerRecordDef, Action OnPlayerListLoaded)
		{
			string remoteFilename = slate.RemoteFilename;
			string localFilename = slate.LocalFilename;
			string remoteResource = Path.Combine(fantasyOperator, sport);
			String localFileName = Path.Combine(GetDataFolder(false), remoteResource, localFilename);
			
			FileDownloader.DownloadFileAsyc(remoteFilename, localFileName,
				(data) =>
				{
					// run on main thread
					Device.BeginInvokeOnMainThread(() =>
					{
						// load player list
						Utils.GetApp().getSport(fantasyOperator, sport).LoadPlayers(fantasyOperator, localFilename, positions, playerRecordDef, () =>
						{
								RefreshSelectedPlayerList(fantasyOperator, sport, slate, positions, playerRecordDef, OnPlayerListLoaded);
						});
					});
				});
		}

		private static void RefreshSelectedPlayerList(string fantasyOperator, string sport, Slate slate, string positions, string playerRecordDef, Action OnPlayerListLoaded)
		{
			positions.Split(';')
				.ForEach(
					position =>
					{
						string simplePosition = StripPosition(position);
						List<Player> allPlayerList = GetApp().getSport(fantasyOperator, sport).getAllPlayerList(simplePosition);
						List<Player> selPlayerList = GetApp().getSport(fantasyOperator, sport).getSelectedPlayerList(simplePosition);
						List<Player> newSelectedPlayerList = new List<Player>();

						// if there are selected players
						if (selPlayerList.Count > 0)
						{
							// sync up the pieces we need from all players
							selPlayerList.ForEach(selPlayer =>
							{
								// find selected player in full list
								Player newSelectedPlayer = allPlayerList.Find(player => player.ID.Equals(selPlayer.ID));
								if (newSelectedPlayer != null)
								{
									// transfer over required information
									newSelectedPlayer.Required = selPlayer.Required;
									newSelectedPlayer.RequiredMode = selPlayer.RequiredMode;

									// and add to new selected player list
									newSelectedPlayerList.Add(newSelectedPlayer);
								}
							});

							// replace selected player list
							selPlayerList.Clear();
							selPlayerList.AddRange(newSelectedPlayerList);
						}
					});
			OnPlayerListLoaded();
		}

		public static void DeleteExpiredGames()
		{
			DeleteExpiredGames(false);
			DeleteExpiredGames(true);
		}

		public static void DeleteExpiredGames(Boolean usePublicFolder)
		{
			try
			{
				IEnumerable<string> operatorDirs = LoadDirectory("", "", usePublicFolder);
				if (operatorDirs != null)
				{
					foreach (String operatorDir in operatorDirs)
                    {
                        foreach (String sportDir in LoadDirectory(operatorDir, "", usePublicFolder))
                        {
                            // ReadGames returns null when the games file cannot be read; the files
                            // of the sport folder are then checked against no games.
                            List<string> entryGames = ReadGames(operatorDir, sportDir);  // operator, sport, gameCsvFile
                            foreach (String filename in Directory.EnumerateFiles(BuildFilepath(operatorDir, sportDir, null, usePublicFolder)).Select(Path.GetFileName))
							{
								Boolean delete = false;
								if (IsLineupFile(operatorDir, filename))
								{
									if (entryGames == null)
									{
										delete = true;
									}
									else if (entryGames.Count == 0)
									{
										delete = true;
									}
									else if ((filename.IndexOf(operatorDir + "_") == 0) && !entryGames.Contains(filename))
									{
										delete = true;
									}
									else if (((filename.IndexOf("Selected_") == 0) && !entryGames.Contains(filename.Replace("Selected_", operatorDir + "_"))) ||
											 ((filename.IndexOf("Generated_") == 0) && !entryGames.Contains(filename.Replace("Generated_", operatorDir + "_"))))
                                    {
                                        delete = true;
                                    }
								}
								if (delete)
								{
									// Deletes use the folder of the pass, private or public.
									File.Delete(Path.Combine(GetDataFolder(usePublicFolder), operatorDir, sportDir, filename));
									// if the file to delete is a lineup file, and a generated file with the name matched the lineup file exists, delete it
									// Selected_xxxxxxxxxxx.csv might or might not have a matching IXMETO_myadd.csv file. 
									// When Selected_xxxxxxxxxxx.csv is saved, the IXMETO_myadd.csv file is saved at the same time
									String lineupFileName = filename.Replace("Selected_", "IXMETO_");
                                    // The companion file is looked for in the same sport folder.
                                    lineupFileName = Path.Combine(GetDataFolder(usePublicFolder), operatorDir, sportDir, lineupFileName.Replace("Generated_", "IXMETO_"));

                                    if (File.Exists(lineupFileName))
									{
										File.Delete(lineupFileName);
									}
								}
							}
						}
					}
				}
            }
            catch (Exception ex)
            {
            }
        }

		public static Boolean IsLineupFile(string fantasyOperator, string filename)
		{
			Regex regex = new Regex(@"(FanDuel|DraftKings|Selected|Checked|Generated|SELECTED|CHECKED|GENERATED|IXMETO)_.+\.csv");
			return regex.IsMatch(filename);
		}

		public static string LoadPlayers(string fantasyOperator, string sport, string playerFile, string thePositions, string playerRecordDef, List<Player>[] playerLists, Boolean isSubscriptionAccountType, Boolean isFeedAvailable)
		{
			try
			{
				foreach (List<Player> playerList in playerLists)
				{
					if (playerList != null) playerList.Clear();
				}
                                                 
                League league = SelectLeague.FindLeague(sport);
                                                                                                                            
				int playerIDIndex = -1, playerNameIndex = -1,
					playerIDNameIndex = -1,
					playerFirstNameIndex = -1, playerLastNameIndex = -1,
					playerPositionIndex = -1,
					playerFPPGIndex = -1,
					playerSalaryIndex = -1,
					playerGameInfoIndex = -1,
					playerTeamNameIndex = -1,
					playerProjectedPointsIndex = -1,
					playerInjuryStatusIndex = -1,
					playerInjuryTypeIndex = -1,
					playerHeadLineIndex = -1,
					playerNotesIndex = -1,
					playerAnalysisIndex = -1,
					playerNewsLastUpdatedIndex = -1;

				foreach (string recordDef in GetConfigArray(playerRecordDef))
				{
					string[] nvp = recordDef.Split(':');
					switch (nvp[0])
					{
						case "id":
							playerIDIndex = int.Parse(nvp[1]);
							break;
						case "name":
							playerNameIndex = int.Parse(nvp[1]);
							break;
						case "idName":
							playerIDNameIndex = int.Parse(nvp[1]);
							break;
						case "firstName":
							playerFirstNameIndex = int.Parse(nvp[1]);
							break;
						case "lastName":
							playerLastNameIndex = int.Parse(nvp[1]);
							break;
						case "position":
							playerPositionIndex = int.Parse(nvp[1]);
							break;
						case "fppg":
							playerFPPGIndex = int.Parse(nvp[1]);
							break;
						case "salary":
							playerSalaryIndex = int.Parse(nvp[1]);
							break;
						case "gameInfo":
							playerGameInfoIndex = int.Parse(nvp[1]);
							break;
						case "teamName":
							playerTeamNameIndex = int.Parse(nvp[1]);
							break;
						case "projectedPoints":
							playerProjectedPointsIndex = int.Parse(nvp[1]);
							break;
						case "injuryStatus":
							playerInjuryStatusIndex = int.Parse(nvp[1]);
							break;
						case "injuryType":
							playerInjuryTypeIndex = int.Parse(nvp[1]);
							break;
						case "headline":
							playerHeadLineIndex = int.Parse(nvp[1]);
							break;
						case "notes":
							playerNotesIndex = int.Parse(nvp[1]);
							break;
						case "analysis":
							playerAnalysisIndex = int.Parse(nvp[1]);
							break;
						case "newsLastUpdated":
							playerNewsLastUpdatedIndex = int.Parse(nvp[1]);
							break;
                    }
				}

				IEnumerable<string> playerLines = LoadFile(fantasyOperator, sport, playerFile);                                                
				string[] positions = thePositions.Split(';');

                int numPlayers = 0;
				foreach (string trLine in playerLines)
				{
					string[] theData = trLine.Replace("\"", "").Split(',');

					// Rows too short to hold a salary column are skipped without being counted.
					if (playerSalaryIndex <= theData.Length - 1)
					{
                        // DraftKing new rules have added several new entries that aren't players
                        // Integer values for iSalary indicate it is a player, if not, skip. 
						// e.g. thanks,"Thank you for purchasing historical data..."
						// frist line after the header for new dk file is "Stars & Stripes (9 Entries Max),,Stars & Stripes,,,,",
						//              please ignore "Stars & Stripes", 

						try
						{
							// Rows whose salary cell is not an integer are not players and are
							// skipped.
							int.Parse(theData[playerSalaryIndex]);
						}
						catch
						{
							// ignore
							continue;
						}                                                                                                              

						// 3B can appear as "3B" in one part of the file and "3B/CF" (or maybe some other combination - don't know 
						// but we have to support all formats.  So break out the positions right here.
						List<Int32> idOnce = new List<Int32>();
						// A multi-position player such as "3B/CF" is tried against every lineup
						// slot for each of its positions.
						string[] posArray = theData[playerPositionIndex].Split('/');
						
						// iterate across each position that the player could play
						foreach(string playerPosition in posArray)
						{
							List<Int32> listIndex = new List<Int32>();
							
							// for each position in the lineup (which can be something like '2B/SS) we have to determine 
							// which selection bin(s) to put the players into.  E.g.  Centerfield would go into the "OF" bin, but
							// 2B/SS goes into the 2B bin.
							// iterate across each position in the lineup
							for (int z = 0; z < positions.Length; z++)
							{
								// drop the simple position (which is a user aid for the selectivities screen) and convert the lineup position string into an array
								string[] slotParts = positions[z].Split('~');
								// Only the part before '~' is the slot's eligibility; the part
								// after it is the simple position used for display.
								string slotPositions = slotParts[0];

								// this is the new part for multiple positions
								if (slotPositions.Contains("/"))
								{
									string[] includePositions = slotPositions.Split('/');
									foreach (string includePosition in includePositions)
									{
										// A combined slot such as "2B/SS" accepts a player whose
										// position matches any one of its parts.
										if (includePosition.Equals(playerPosition))
										{
											// add the index to the list
											listIndex.Add(z);
											break;
										}
									}
								}
								else
								{
                                    // compare the two strings.  If equal then record the array index so we can look the value up for the player
                                    if (slotPositions.Equals(playerPosition)) listIndex.Add(z);
								}
							}

							foreach (Int32 slotIndex in listIndex)
							{
								if (!idOnce.Contains(slotIndex))
								{
									// The full name comes from the name column if mapped;
									// otherwise it is built from first and last name.
									playerLists[slotIndex].Add(new Player(league, theData[playerIDIndex], (playerNameIndex != -1) ? theData[playerNameIndex] : theData[playerFirstNameIndex] + " " + theData[playerLastNameIndex],
																	theData[playerIDNameIndex], playerPosition, theData[playerFPPGIndex], theData[playerSalaryIndex],
																	(theData.Length > playerGameInfoIndex) ? theData[playerGameInfoIndex] : "", 
																	(theData.Length > playerTeamNameIndex) ? theData[playerTeamNameIndex] : "", 
																	(playerProjectedPointsIndex != -1 && theData.Length > playerProjectedPointsIndex && !string.IsNullOrEmpty(theData[playerProjectedPointsIndex])) ? theData[playerProjectedPointsIndex] : "0", 
																	(playerInjuryStatusIndex != -1 && theData.Length > playerInjuryStatusIndex) ? theData[playerInjuryStatusIndex] : "", 
																	(playerInjuryTypeIndex != -1 && theData.Length > playerInjuryTypeIndex) ? theData[playerInjuryTypeIndex] : "",
																	(playerHeadLineIndex != -1 && theData.Length > playerHeadLineIndex) ? theData[playerHeadLineIndex] : "",
																	(playerNotesIndex != -1 && theData.Length > playerNotesIndex) ? theData[playerNotesIndex] : "",
                                                                    (playerAnalysisIndex != -1 && theData.Length > playerAnalysisIndex) ? theData[playerAnalysisIndex] : "",
																    (playerNewsLastUpdatedIndex != -1 && theData.Length > playerNewsLastUpdatedIndex) ? theData[playerNewsLastUpdatedIndex] : ""));

									idOnce.Add(slotIndex);
								}
							}
						}										
						// numPlayers counts source rows that pass the salary check, not list
						// entries, so a multi-slot player counts once.
						numPlayers++;
                    }
                }

				return numPlayers.ToString();
            }
            catch (Exception ex)
            {
			}
			return "0";
		}

		/// <summary>
		/// convert selected players to IDString and write to SelectedPlayers.csv specified file
		/// </summary>
		/// <param name="iSport">Sport class reference</param>
		/// <param name="fantasyOperator">the fantasy operator (e.g. FanDuel, DraftKings)</param>
		/// <param name="league">the league name (e.g. NBA, NFL, MLB)</param>
		/// <param name="positions">lineup positions</param>
		/// <param name="localFilename">the name of the selection CSV file to save</param>
		public static void SaveSelectedPlayers(Sport iSport, string fantasyOperator, string league, string positions, string localFilename)
		{
			try
			{
				// handle positions while initializing players volatile
				String[] pos = positions.Split(';');
				// Each line of the selection file matches one slot in positions, in order;
				// LoadSelectedPlayers reads them back by line index.
				List<Player>[] playerLists = new List<Player>[pos.Length];
				List<string> lines = new List<string>();

				// iterate the lineup
				for (int i = 0; i < pos.Length; i++)
				{
					playerLists[i] = iSport.getSelectedPlayerList(pos[i]);
				}

				foreach (List<Player> playerList in playerLists)
				{
					string selectedPlayerIDs = "";
					// iterate the selected players
					for (int h = 0; h < playerList.Count; h++)
					{
						string id = playerList[h].ID;
						if (playerList[h].Required)
						{
							if (playerList[h].RequiredMode == 0)
							{
								// '*' marks required mode 0 and '^' any other mode;
								// LoadSelectedPlayers reads the same prefixes back.
								id = "*" + id;
							}
							else
							{
								id = "^" + id;
							}
						}
						if (h == 0)
						{
							selectedPlayerIDs += id;
						}
						else
						{
							selectedPlayerIDs += "," + id;
						}
					}

					// A slot with no selections still writes an empty line so later slots keep
					// their line index.
					lines.Add(selectedPlayerIDs);
				}

				// don't build any file if no selected players
				if (lines.Count > 0)
				{
					SaveFile(fantasyOperator, league, localFilename, lines);
				}
			}
			catch (FileNotFoundException ex)   // this will occur the very first time we save
			{
				// ignore
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// read selected players from the selection CSV file and match them against the full player lists
		/// </summary>
		/// <param name="fantasyOperator"></param>
		/// <param name="sport"></param>
		/// <param name="lineupPositions">lineup positions</param>
		/// <param name="selectedPlayerFile">the name of the selection CSV file to load</param>
		/// <param name="allPlayerLists"></param>
		/// <param name="selPlayerLists"></param>
		public static void LoadSelectedPlayers(string fantasyOperator, string sport, string lineupPositions, string selectedPlayerFile, List<Player>[] allPlayerLists, List<Player>[] selPlayerLists)
		{
			try
			{
				// clear old data
				foreach (List<Player> playerList in selPlayerLists)
				{
					playerList.Clear();
				}

				// ignore if no selection file
				if (!Exists(fantasyOperator, sport, selectedPlayerFile))
				{
					return;
				}

				IEnumerable<string> lines = LoadFile(fantasyOperator, sport, selectedPlayerFile);
				int listIndex = 0;
				string[] positions = lineupPositions.Split(';');

				// iterate the selection CSV file line by line
				foreach (string line in lines)
				{
					if (string.IsNullOrEmpty(line))
					{
						// A slot with no selections still moves on to the next slot.
						listIndex++;
						continue;
					}

					// iterate the players selected
					foreach (string playerID in line.Split(','))
					{
						// Is the player required?  Required player IDs have a prefix character
						Boolean required = false;
						int requiredMode = 0;
						string thePlayerID = playerID;
						if (thePlayerID.IndexOf("*") == 0 || thePlayerID.IndexOf("^") == 0)
						{
							required = true;
							if (thePlayerID.IndexOf("*") == 0)
							{
								requiredMode = 0;
							}
							else
							{
								requiredMode = 1;
							}
							thePlayerID = thePlayerID.Substring(1);
						}

						// search the full list of players for the one that matches our selected ID
						Player foundPlayer = allPlayerLists[listIndex].Find(player =>
						{
							if (player.ID.Equals(thePlayerID))
							{
								return true;
							}
							return false;
						});

						// if the player is found
						if (foundPlayer != null)
						{
							// transfer the required setting
							foundPlayer.Required = required;
							foundPlayer.RequiredMode = requiredMode;

							selPlayerLists[listIndex].Add(foundPlayer);
						}
					}
					listIndex++;
				}
			}
			catch (FileNotFoundException ex)   // this will occur the very first time we save
			{
				// ignore
			}
			catch (Exception ex)
			{
			}
		}

		// LINEUPS /////////////////////////////////////////////////////

		public static void SaveGeneratedLineups(Sport iSport, string positions, string lineupPositions, List<Lineup> generatedLineups, string filename, Boolean appendToExsiting)
		{
			try
			{
				List<string> lines = new List<string> { };

				List<Lineup> existingLineups;
				// read the existing lineups if appending for filtering
				if (appendToExsiting)
				{
					existingLineups = LoadGeneratedLineups(iSport, positions, lineupPositions, filename);
					// The file's own lines are kept as they are: the loader stops at 5 lineups on a
					// Basic account, and at 500, and skips lines it cannot read, so writing back
					// only what it returned would delete the rest.
					if (Exists(iSport.fantasyOperator, iSport.leagueName, filename))
					{
						lines.AddRange(LoadFile(iSport.fantasyOperator, iSport.leagueName, filename));
					}
				} else
				{
					existingLineups = new List<Lineup>();
				}

				// finally add the new lineups, filtering out duplicates
				foreach (Lineup newLineup in generatedLineups)
				{
					if (!IsDuplicateLineup(existingLineups, newLineup))
					{
						lines.Add(newLineup.saveLineupAsIDString());
					}
				}

        // Do NOT convert the time of any DK lineup files, keep it the same as the original files.
        // This is necessary for DK lineup file upload to be successful at DK site

				SaveFile(iSport.fantasyOperator, iSport.leagueName, filename, lines);
			}
			catch (FileNotFoundException ex)
			{
				// not an error
			}
			catch (Exception ex)
			{
			}
		}

		public static void WriteLog(string text)
		{
			// output log info it only in debug mode
			if (AppSettings.DebugModeEnabled)
            {                                                  
				text = string.Format("{0:yyyy.MM.dd.HH.mm.ss.fff} IXMETO: {1}\n", DateTime.Now, text);
				String LOGFilename = Path.Combine(GetDataFolder(true), Settings.LogFilename);
				Directory.CreateDirectory(Path.GetDirectoryName(LOGFilename));
				File.AppendAllText(LOGFilename, text);
            }
		}
		public static void WriteLog(List<string> lines)
		{
			if (AppSettings.DebugModeEnabled)
			{
				String LOGFilename = Path.Combine(GetDataFolder(true), Settings.LogFilename);
				if (lines.Count > 0) lines[0] = string.Format("{0:yyyy.MM.dd.HH.mm.ss.fff} IXMETO {1}", DateTime.Now, lines[0]);
				lines.Add("\n");
				File.AppendAllLines(LOGFilename, lines);
			}
		}
		public static void DeleteLog()
		{
			String LOGFilename = Path.Combine(GetDataFolder(true), Settings.LogFilename);
			if (File.Exists(LOGFilename))
			{
				File.Delete(LOGFilename);
			}
		}

		/// <summary>
		/// read CSV file that contains lineups in IDString format and convert to a list of lineups
		/// </summary>
		/// <param name="iSport">an instance of the Sport class</param>
		/// <param name="positions">lineup formation (e.g. PG;PG;SG;SG;SF;PF;PF;C for NBA)</param>
		/// <param name="lineupPositions">positions of the lineup slots</param>
		/// <param name="salaryFilename">the CSV file name</param>
		/// <returns></returns>
		public static List<Lineup> LoadGeneratedLineups(Sport iSport, string positions, string lineupPositions, string salaryFilename)
		{
			try
			{
				List<Lineup> lineups = new List<Lineup> { };
				// Lineups beyond 500 are not added, but the file is still read to the end.
				Int32 count = 500;
                      
                GetApp().HasActiveSubscription(iSport.leagueName);
																			
				// handle positions while initializing players 
				string[] pos = positions.Split(';');
				string[] lp = lineupPositions.Split(';');

				// iterate the lineups
				foreach (string line in LoadFile(iSport.fantasyOperator, iSport.leagueName, salaryFilename))
				{
					if (line == null)
						break;

					// instantiate player's array
					Player[] players = new Player[lp.Length];

					// split lineup line to playes ID and other lineup info
					string[] lineRecord = line.Split('~');

					// break lineup record into playerIDs
					string[] playerIDs = lineRecord[0].Split(',');

					// record some additional info
					Boolean required = Convert.ToBoolean(lineRecord[1]);
					int requiredPlayerCount = Convert.ToInt32(lineRecord[2]);
					int somePlayerCount = Convert.ToInt32(lineRecord[3]);

					// reset for next loop
					Player foundPlayer = null;
					Boolean playerFound = true;

					// iterate the players in the lineup
					for (int i = 0; i < lp.Length; i++)
					{
						// A slot is searched afresh, so it never keeps the previous slot's player.
						foundPlayer = null;
						List<Player> playerList = iSport.getAllPlayerList(lp[i]);
						if (playerList != null)
						{
							// search position in full list
							foreach (string p in pos)
							{
								playerList = iSport.getAllPlayerList(p);
								// search full player list for desired ID
								if (playerList != null)
								{
									foundPlayer = playerList.Find(player => player.ID.Equals(playerIDs[i]));
									if (foundPlayer != null)
									{
										break;
									}
								}
							}
						}

						// not found? skip the lineup
						if (foundPlayer != null)
						{
							players[i] = foundPlayer;
						} else
						{
							playerFound = false;
							break;
						}
					}

					if (playerFound && lineups.Count < count)
                    {
                        lineups.Add(new Lineup(required, requiredPlayerCount, somePlayerCount, players));
                    }

					// Accounts that are not Premium stop after 5 lineups.
					if (!GetApp().getAccountType().Equals(AccountType.Premium))
					{
						if (lineups.Count == 5)
						{
							break;
						}
					}
                }
				return lineups;
			}
			catch (FileNotFoundException ex)
			{
				// not an error
			}
			catch (Exception ex)
			{
			}
			return new List<Lineup> { };
		}

		public static string[] GetConfigArray(string operatorConfig)
		{
			if (operatorConfig == null)
			{
				return null;
			}
			return operatorConfig.Split(';');
		}

		/// <summary>
		/// only store lineups with certain number of different players from existing lineups, called by background optimizer thread
		/// </summary>
		/// <param name="gameStyle"></param>
		/// <param name="newLineup"></param>
		/// <returns></returns>
		public static AnalyzeLineupCode AddUnique(Sport iSport, string fantasyOperator, string sportName, string gameStyle, string lineupPositions, string ignoreLineupPositions, List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount, Lineup newLineup,
												Int32 maxPoints, Boolean cancelOptimization)
		{
			// look for duplicate players in this lineup
			// and while stepping through this loop - build a
			// teams container to check for valid stacking rules
			Teams teams = new Teams();
			// Pairwise check: the same ID twice, or in style "S" the same name and team under
			// different IDs, counts as a duplicate player.
			for (int i = 0; i < newLineup.players.Length && !cancelOptimization; i++)
			{
				for (int j = (i + 1); j < newLineup.players.Length && !cancelOptimization; j++)
				{
                    if (newLineup.players[i].ID.Equals(newLineup.players[j].ID))
					{
						return AnalyzeLineupCode.DuplicatePlayer;
					}

					// check for duplicate players, for simple UTIL spots
					if (gameStyle.Equals("S") && newLineup.players[i].TeamName.Equals(newLineup.players[j].TeamName) && newLineup.players[i].Name.Equals(newLineup.players[j].Name))
					{						
						return AnalyzeLineupCode.DuplicatePlayer;
					}
				}

				// add player to team list
				teams.Add(newLineup.players[i]);
			}

            // Operator specific stacking validation
			if (!iSport.validateLineup(fantasyOperator, gameStyle, lineupPositions, teams, newLineup))
			{
				return AnalyzeLineupCode.OperatorFailed;
			}

			// see if lineup is unique enough given the unique player setting for this particulr sport
			if (iSport.stackEnabled)  // NFL, MLB, and NHL 2018-09-10
			{
				// if the game type is a classic single game, validate lineup.   
				if (!iSport.LineupStacked(newLineup, iSport.leagueName.Equals("NFL")))
				{
					return AnalyzeLineupCode.StackFailed;
				}
			}

			// Uniqueness is checked only against the last block, not earlier full blocks.
			Lineup[] currentLineupBlock = lineupBlocks[lineupBlocks.Count - 1];
			string[] ignoreLineupPositionsArray = null;
			Int32 newPlayerCount = 0;
			// newPlayerCount counts shared players (in ignored positions they are skipped) with
			// one existing lineup at a time and is reset unless it passes maxPoints.
			for (Int32 i = 0; i < currentLineupBlockCount[0] && !cancelOptimization; i++)
			{
				if (ignoreLineupPositions != null && !string.IsNullOrEmpty(ignoreLineupPositions))
				{
					ignoreLineupPositionsArray = ignoreLineupPositions.Split(';');
				}

				Player[] lineupPlayers = currentLineupBlock[i].players;
				for (int j = 0; j < lineupPlayers.Length && !cancelOptimization; j++)
				{
					Player player = lineupPlayers[j];
					for (int k = 0; k < newLineup.players.Length && !cancelOptimization; k++)
					{
						if (player.ID.Equals(newLineup.players[k].ID))
						{
							if (ignoreLineupPositionsArray == null)
							{
								newPlayerCount++;
							}
							else
							{
								bool ignorable = false;
								foreach (string ignorableLineupPosition in ignoreLineupPositionsArray)
								{
									if (player.Position.Equals(ignorableLineupPosition))
									{
										ignorable = true;
										break;
									}
								}
								if (!ignorable)
								{
									newPlayerCount++;
								}
							}
						}
					}
				}

				// One existing lineup that shares more than maxPoints players is enough to reject.
				if (newPlayerCount > maxPoints)
				{
					break;
				}
				else
				{
					newPlayerCount = 0;
				}
			}

			// A cancel during the loop also rejects the lineup as not unique.
			if (newPlayerCount <= maxPoints && !cancelOptimization)
			{
				// The last block holds 500; when full, the lineup is reported instead of stored,
				// and LoadLineup is what starts a new block.
				if (currentLineupBlockCount[0] == 500)
				{
					return AnalyzeLineupCode.MaxLineupCountExceeded;
				}
				currentLineupBlock[currentLineupBlockCount[0]++] = newLineup;
				return AnalyzeLineupCode.Valid;
			}
			else
			{
				return AnalyzeLineupCode.UniquenessFailed;
			}
		}

		public static AnalyzeLineupCode AddUnique(Sport iSport, string gameStyle, string lineupPositions, string ignoreLineupPositions, List<Lineup> lineups, Lineup newLineup)
		{
			string[] ignoreLineupPositionsArray = null;
			int sameLineupPositionNum = 0;
			if (ignoreLineupPositions != null && !string.IsNullOrEmpty(ignoreLineupPositions))
			{
				ignoreLineupPositionsArray = ignoreLineupPositions.Split(';');
			}

            foreach (Lineup lineup in lineups)
			{
                sameLineupPositionNum = 0;
                // compare with all lineups in the list
                for (int j = 0; j < lineup.players.Length; j++)
				{
					Player player = lineup.players[j];
					for (int k = 0; k < newLineup.players.Length; k++)
					{
						if (player.ID.Equals(newLineup.players[k].ID))
						{
							if (ignoreLineupPositionsArray == null)
							{
								sameLineupPositionNum++;
							}
							else
							{
								bool ignorable = false;
								foreach (string ignorableLineupPosition in ignoreLineupPositionsArray)
								{
									if (player.Position.Equals(ignorableLineupPosition))
									{
										ignorable = true;
										break;
									}
								}
								if (!ignorable)
								{
									sameLineupPositionNum++;
								}
							}
						}
						// This test sits in the inner loop, so rejection happens as soon as the
						// shared count passes the limit for any one existing lineup.
						if (sameLineupPositionNum > iSport.MaxUniqueLineupPoints)
						{
							return AnalyzeLineupCode.UniquenessFailed;
						}
					}
				}
			}

			lineups.Add(newLineup);
			return AnalyzeLineupCode.Valid;
		}

		/// <summary>
		/// add a lineup to LineupInfo class object 
		/// will ignore dup
		/// </summary>
		/// <param name="lineup">a Lineup object</param>
		public static Boolean LoadLineup(List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount, Lineup lineup)
		{
			Lineup[] lineupBlock;

			// if there are no lineups or the current lineup block is full - add it here
			if (lineupBlocks.Count == 0 || currentLineupBlockCount[0] == 500)
			{
				lineupBlock = new Lineup[500];
				lineupBlocks.Add(lineupBlock);
				currentLineupBlockCount[0] = 0;
			}
			else
			{
				lineupBlock = lineupBlocks[lineupBlocks.Count - 1];
			}

			// protect against duplicate lineup
			if (!IsDuplicateLineup(lineupBlock, currentLineupBlockCount, lineup))
			{
				lineupBlock[currentLineupBlockCount[0]++] = lineup;
				return true;
			}
			else
			{
				// maintain accurate lineup count
				return false;
			}
		}

		public static Boolean IsDuplicateLineup(Lineup[] currentLineupBlock, Int32[] currentLineupBlockCount, Lineup newLineup)
		{
			int samePlayerCount = 0;
			for (Int32 i = 0; i < currentLineupBlockCount[0]; i++)
			{
				foreach (Player player in currentLineupBlock[i].players)
				{
					foreach (Player newLineupPlayer in newLineup.players)
					{
						if (player.ID.Equals(newLineupPlayer.ID))
						{
							samePlayerCount++;
						}
					}

				}

				// A lineup is a duplicate when its player IDs match another one's by count; order
				// and slot do not matter.
				if (samePlayerCount == newLineup.players.Length)
				{
					return true;

                }

				samePlayerCount = 0;
			}

			return false;
		}

		public static Boolean IsDuplicateLineup(List<Lineup> lineups, Lineup newLineup)
		{
			int samePlayerCount = 0;
			for (Int32 i = 0; i < lineups.Count; i++)
			{
				foreach (Player player in lineups[i].players)
				{
					foreach (Player newLineupPlayer in newLineup.players)
					{
						if (player.ID.Equals(newLineupPlayer.ID))
						{
							samePlayerCount++;
						}
					}

				}

				if (samePlayerCount == newLineup.players.Length)
				{
					return true;

				}

				samePlayerCount = 0;
			}

			return false;
		}

		/// <summary>
		/// check if it is a valid lineup to be added to LineupInfo class object. called by background optimizer thread
		/// salary cap, required player, MaxUniquePlayers ...
		/// </summary>
		/// <param name="iSport">the sport</param>
		/// <param name="gameStyle">the game style</param>
		/// <param name="lineup">the Lineup object to be checked</param>
		/// <returns></returns>
		public static AnalyzeLineupResult AnalyzeLineup(Sport iSport, string fantasyOperator, string gameStyle, string lineupPositions, string ignoreLineupPositions, int requiredPlayerCount, int somePlayerCount, Lineup lineup, int budget, int minBudget,
														List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount, Int32 maxUniqueLineupPoints, Boolean cancelOptimization, Boolean isSubscriptionType, Boolean isFeedAvailable)
		{
			if (lineup.Salary > budget)
			{
				return new AnalyzeLineupResult(AnalyzeLineupCode.OverBudget, lineup);
			}

			if (lineup.Salary < minBudget)
			{
				return new AnalyzeLineupResult(AnalyzeLineupCode.UnderBudget, lineup);
			}
			
			// The lineup must hold exactly the required player count, and at least one of the
			// "some" players when any are set.
			if ((lineup.requiredCount != requiredPlayerCount) || ((somePlayerCount > 0) && (lineup.someCount == 0))) 
			{
				return new AnalyzeLineupResult(AnalyzeLineupCode.RequiredPlayerFailed, lineup);
			}

			AnalyzeLineupCode analyzeLineupResult = AddUnique(iSport, fantasyOperator, iSport.leagueName, gameStyle, lineupPositions, ignoreLineupPositions, lineupBlocks, currentLineupBlockCount,
															  lineup, maxUniqueLineupPoints, cancelOptimization);

			return new AnalyzeLineupResult(analyzeLineupResult, lineup);
		}

		public static int calcTotalLineupBlockSize(List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount)
		{
			if ((lineupBlocks == null) || (lineupBlocks.Count == 0)) return 0;

			// Every block but the last is taken as full; e.g. 3 blocks with 120 in the last gives
			// 2*500+120=1120.
			return (lineupBlocks.Count - 1) * 500 + currentLineupBlockCount[0];
		}

		public static List<Lineup> getLineupList(List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount)
		{
			if ((lineupBlocks == null) || (lineupBlocks.Count == 0))
				return null;

			List<Lineup> lineups = new List<Lineup>();
			// Earlier blocks are copied whole because only the last block can be partly filled.
			for (int lineupBlocksIndex = 0; lineupBlocksIndex < (lineupBlocks.Count - 1); lineupBlocksIndex++)
			{
				foreach (Lineup lineupElement in lineupBlocks[lineupBlocksIndex])
				{
					lineups.Add(lineupElement);
				}
			}

			Lineup[] currentLineupBlock = lineupBlocks[lineupBlocks.Count - 1];
			for (Int32 i = 0; i < currentLineupBlockCount[0]; i++)
			{
				lineups.Add(currentLineupBlock[i]);
			}

			return lineups;			
		}

		//
		// creates a string from a lienup and generates a list
		// used for display tabular results on Select screen
		public static List<string> getLineupDisplayList(List<Lineup[]> lineupBlocks, Int32[] currentLineupBlockCount)
		{
			// getLineupList also returns null for an empty block list, so that gives null too.
			if ((lineupBlocks == null) || (lineupBlocks.Count == 0))
            {
                // ignore previous optimized result
                return null;
            }

			List<Lineup> lineups = getLineupList(lineupBlocks, currentLineupBlockCount);

			List<string> display = new List<string> { };
			foreach (Lineup lineup in lineups)
            {
                display.Add(lineup.toString());
            }

			return display;
        }

		/// <summary>
		/// write the optimization result to a CSV file
		/// </summary>
		/// <param name="iSport">the sport</param>
		/// <param name="lineups">the lineups to save</param>
		/// <param name="localFilename">the CSV file name</param>
		/// <param name="lineupPositionsTitle"></param>
		/// <param name="lineupPositions"></param>
		/// <returns>the file name it is saved under (local time for DraftKings)</returns>
		public static string SaveLineups(Sport iSport, List<Lineup> lineups, string localFilename, string lineupPositionsTitle, string lineupPositions)
		{
			try
			{
				lineupPositionsTitle = string.IsNullOrEmpty(lineupPositionsTitle) ? lineupPositions : lineupPositionsTitle;

				// save building
				List<string> lines = new List<string> { };

				// add header
				lines.Add(lineupPositionsTitle.Replace(";", ","));
				int numPositions = lineupPositions.Split(';').Length;

				// iterate lineups
				lineups.ForEach(lineup =>
				{
					// after positions if iterated an all players concatenated, 
					// then the whole lineup added to container
					string line = "";
					for (int i = 0; i < numPositions; i++)
					{
						// lineup iterated, then each player.
						// concatenate lineup position info of the player.
						line += lineup.players[i].IDName;

						// Players are written by IDName in slot order with no trailing comma,
						// under a header made of the slot titles.
						if (i < numPositions - 1)
						{
							line += ",";
						}
					}

					lines.Add(line);
				});

                // Before the lineup is saved, change the DraftKings file name to local time.
                if (iSport.fantasyOperator.Equals("DraftKings"))
                {
					// The DraftKings file name is rewritten to local time before the save, using
					// the file-name format with '_' separators.
					localFilename = ConvertDKGameEstToLocalTime(localFilename, true);
				}

                SaveFile(iSport.fantasyOperator, iSport.leagueName, localFilename, lines, true);
			}
			catch (FileNotFoundException ex)
			{
				// not an error
			}
			catch (Exception ex)
			{
			}
			return localFilename;
		}
		
		/// <summary>
		/// format string of salary e.g. 1000 to $1000
		/// </summary>
		/// <param name="salary"></param>
		/// <returns></returns>
		public static string formatSalary(Int32 salary)
		{
			return "$" + salary.ToString("F0");
		}

		/// <summary>
		/// format string of price e.g. 1.12345 to $1.12
		/// </summary>
		/// <param name="price"></param>
		/// <returns></returns>
		public static string formatPrice(float price)
		{
			return "$" + price.ToString("F2");
		}

		/// <summary>
		/// format string of projected point e.g. 0.12345 to 0.1
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		public static string formatPoints(float points)
		{
			return points.ToString("N1");
		}

		/// <summary>
		/// check if the players list contains required player
		/// </summary>
		/// <param name="playerList"></param>
		/// <returns></returns>
		public static Boolean containsRequiredPlayers(List<Player> playerList)
		{
			foreach (Player player in playerList)
			{
				if (player.Required) return true;
			}
			return false;
		}

		public static int getStackCount(Lineup lineup, Boolean ignoreLast = false)
		{
			Teams teams = new Teams();
			for (int i = 0; i < lineup.players.Length; i++)
			{
				// With ignoreLast, the last slot is left out of the team count.
				if (!ignoreLast || i != (lineup.players.Length - 1))
				{
					teams.Add(lineup.players[i]);
				}
			}
			return teams.GetMaxTeamPlayerCount();
		}

		public static IEnumerable<string> LoadFile(string fantasyOperator, string sport, string filename)
		{
			return LoadFile(fantasyOperator, sport, filename, false);
		}

		public static IEnumerable<string> LoadFile(string fantasyOperator, string sport, string filename, Boolean usePublicFolder)
		{
			return LoadFile(fantasyOperator, sport, filename, usePublicFolder, false);
		}
		public static IEnumerable<string> LoadDirectory(string fantasyOperator, string sport)
		{
			return LoadFile(fantasyOperator, sport, null, false, true);
		}
		public static IEnumerable<string> LoadDirectory(string fantasyOperator, string sport, Boolean usePublicFolder)
		{
			return LoadFile(fantasyOperator, sport, null, usePublicFolder, true);
		}

		private static IEnumerable<string> LoadFile(string fantasyOperator, string sport, string filename, Boolean usePublicFolder, Boolean IsDirectory)
		{
			String localFilePath = BuildFilepath(fantasyOperator, sport, filename, usePublicFolder);
			if (IsDirectory)
			{
				// The directory form lists the names of the folders in it.
				return Directory.EnumerateDirectories(localFilePath).Select(Path.GetFileName);
			}
			return File.ReadLines(localFilePath);
		}

		public static void SaveFile(string fantasyOperator, string sport, string filename, List<string> lines)
		{
			SaveFile(fantasyOperator, sport, filename, lines, false);
		}

		public static void SaveFile(string fantasyOperator, string sport, string filename, List<string> lines, Boolean usePublicFolder)
		{
			String localFilePath = BuildFilepath(fantasyOperator, sport, filename, usePublicFolder);
			Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
			// The folder is created first; WriteAllLines replaces any existing file.
			File.WriteAllLines(localFilePath, lines.ToArray());
		}


		public static String BuildFilepath(string fantasyOperator, string sport, string filename, Boolean usePublicFolder)
		{
			String path;
			// Empty parts are dropped from the path, so a sport with no operator gives only the
			// data folder.
			if (!string.IsNullOrEmpty(fantasyOperator))
			{
				if (!string.IsNullOrEmpty(sport))
				{
					if (!string.IsNullOrEmpty(filename))
					{
						path = Path.Combine(GetDataFolder(usePublicFolder), fantasyOperator, sport, filename);
					}
					else
					{
						path = Path.Combine(GetDataFolder(usePublicFolder), fantasyOperator, sport);
					}
				}
				else if (!string.IsNullOrEmpty(filename))
				{
					path = Path.Combine(GetDataFolder(usePublicFolder), fantasyOperator, filename);
				}
				else
				{
					path = Path.Combine(GetDataFolder(usePublicFolder), fantasyOperator);
				}
			}
			else
			{
				path = GetDataFolder(usePublicFolder);
			}
			return path;
		}

		// check if a file exists
		public static bool Exists(string fantasyOperator, string sport, string filename)
		{
			return Exists(fantasyOperator, sport, filename, false);
		}

		public static bool Exists(string fantasyOperator, string sport, string filename, Boolean usePublicFolder)
		{
			return File.Exists(BuildFilepath(fantasyOperator, sport, filename, usePublicFolder));
		}

		private static string GetPrivateApplicationDataFolder()
		{
			return Xamarin.Forms.DependencyService.Get<INativeEnv>().GetApplicationDataFolder(Settings.ixmetoFolder);
		}

		private static string GetPublicDataFolder()
		{
			return Xamarin.Forms.DependencyService.Get<INativeEnv>().GetApplicationDownloadFolder(Settings.ixmetoFolder);
		}

		public static string GetDataFolder(Boolean usePublicFolder)
		{
			// The "Y" override sends every read and write to the public folder.
			if (Settings.use_public_folder_override.Equals("Y"))
			{
				usePublicFolder = true;
			}
			if (!usePublicFolder)
				return GetPrivateApplicationDataFolder();
			else
				return GetPublicDataFolder();
		}

		public static string GetIXMETO_URL()
		{
			return Settings.ixmetoURL + Settings.ixmetoFolder;
		}

		public static string GetPlayerNews(Player player, string source)
		{
			string news = "<b>" + player.Name + "</b>&nbsp;&nbsp;&nbsp;" + player.Position + "&nbsp;&nbsp;&nbsp;<b>" + player.TeamName + "</b><br/>";
            if (player.InjuryStatus != null && player.InjuryStatus.Length > 0)
                news += "<font color=\"red\">[" + player.InjuryStatus  + "-" + player.InjuryType + "]</font><br/>";
            news += "FPPG:&nbsp;<b>" + player.FPPGString + "</b>&nbsp;&nbsp;&nbsp;Proj:&nbsp;<b>" + player.ProjectedPointsString + "</b><br/>";
			news += "Next:&nbsp;" + player.GameInfo + "<br/>";
            if (player.News != null && player.News.Length > 0)
			{
				news += "<br/>";
                news += "<u><b>News</b></u><br/>";
                // "&semi;" stands in for a comma inside the CSV fields and is turned back into a
                // comma here.
                news += player.News.Replace("&semi;", ",") + "<br/>";
                news += "<br/>";
                news += "<u><b>Analysis</b></u><br/>";
                // Analysis is read whenever News is not empty; a null Analysis would throw here.
                news += player.Analysis.Replace("&semi;", ",") + "<br/>";
            }
			news += "<br/>";
			news += "<i>Provided by: RotoWire.com<br/></i>";
			if (!String.IsNullOrEmpty(player.NewsLastUpdated))
			{
				news += "<i>Updated: " + player.NewsLastUpdated + "</i>";
			}
			return news;
		}

		public static string GetPlayerGroupNews(List<Player> playerGroup, string source)
		{
			String news = "";
            foreach (Player player in playerGroup)
            {
				// Players with no injury status and no news are left out of the group text.
				if ((player.InjuryStatus != null && player.InjuryStatus.Length > 0) || (player.News != null && player.News.Length > 0))
                {
					if (news.Length > 0)
					{
						news += "<br/><br/><br/>";
					}
					news += GetPlayerNews(player, source);
				}
            }
			return news;
		}


        public static bool IsPremiumAccountType(AccountType accountType)
		{
			return accountType.Equals(AccountType.Premium);
		}

		public static int LineupPositionCount(string position, string lineupPositions)
		{
			string[] lineupPositionArray = lineupPositions.Split(';');
			int count = 0;
			if (position.Contains("~"))
			{
				position = position.Split('~')[1];
			}
			foreach (string lineupPosition in lineupPositionArray)
			{
				if (position.Equals(lineupPosition))
				{
					++count;
				}
			}
			return count;
		}

		public static List<Player> FilterActivePlayers(List<Player> sel, List<Player> all, Boolean isSubscriptionType, Boolean isFeedAvailable, int maxPlayerCount)
		{
			int selMax = sel.Count;
			int allMax = all.Count;

			IEnumerable<Player> filteredList;

			if (isSubscriptionType && isFeedAvailable)
			{
				filteredList = all
					.Where(player => (player.InjuryStatus.IndexOf('O') != 0) && !sel.Contains(player))
					.OrderByDescending(player => player.ProjectedPoints);
			}
			else if (all.Exists(player => player.FPPG > 0))
			{
				filteredList = all
					.Where(player => !sel.Contains(player))
					.OrderByDescending(player => player.FPPG);
			}
			else
			{
				filteredList = all
					.Where(player => !sel.Contains(player))
					.OrderByDescending(player => player.Salary);
			}

			// Selected players always come first, so the cap trims only unselected players unless
			// the selections alone pass it.
			List<Player> playerList = new List<Player>(sel);
			playerList.AddRange(filteredList.ToList());

			// A maxPlayerCount of zero or less means no cap.
			if (maxPlayerCount <= 0 || playerList.Count <= maxPlayerCount)
			{
				return playerList;
			}
			else
			{
				return playerList.GetRange(0, maxPlayerCount);
			}
		}

		public static List<Player> GetAutoFillPlayerList(List<Player> sel, List<Player> all, int minimumPositionCount, Boolean isSubscriptionType, Boolean isFeedAvailable, int maxPlayerCount)
		{
			List<Player> allPlayerList;
			int selPlayerCount = sel.Count;
			int matchCount = 0;

			// The list is auto-filled only when there are fewer selections than the slot needs;
			// otherwise the selections are returned as they are.
			if (selPlayerCount < minimumPositionCount)
			{
				if (selPlayerCount == 0)
				{
					allPlayerList = FilterActivePlayers(sel, all, isSubscriptionType, isFeedAvailable, maxPlayerCount);
				}
				else
				{
					allPlayerList = FilterActivePlayers(sel, all, isSubscriptionType, isFeedAvailable, maxPlayerCount);
					Int32 allMax = allPlayerList.Count;
					for (int i = 0; i < selPlayerCount; i++)
					{
						for (int j = 0; j < allMax; j++)
						{
							Player player = allPlayerList[j];
							if (sel[i].ID.Equals(player.ID))
							{
								++matchCount;
							}
						}
					}
				}
			}
			else
			{
				allPlayerList = sel;
            }

			return allPlayerList;
		}
	}
}
