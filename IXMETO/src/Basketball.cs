/*
 * Builds basketball fantasy lineups by brute-force enumeration and checks them against
 * per-operator rules. LeagueLineupGenerator branches on operator, game style and league. It asks
 * Utils.GetAutoFillPlayerList for one candidate list per position group, then walks every
 * combination in nested loops, handing each full Lineup to Utils.AnalyzeLineup and reporting
 * progress through ThrottleTaskStatus. The selected and full lists it passes in are the same ones
 * getPlayerList returns by position label. validateLineup applies team and game-count limits for
 * styles other than S and leaves style S to the Sport base class. An instance flag,
 * cancelOptimization, is tested in every loop condition and ends the whole search once set.
 */
using System;
using System.Collections.Generic;

namespace IXMETO
{
	/// <summary>
	/// Sport subclass for basketball; it declares no fields, and the position lists, limits and
	/// flags its methods read are inherited members.
	/// </summary>
	class Basketball : Sport
	{
		/// <summary>
		/// Both arguments go unchanged to the Sport constructor; this class adds no state of its
		/// own.
		/// </summary>
		public Basketball ( string fantasyOperator, string leagueName ) : base ( fantasyOperator, leagueName )
		{
		}

		/// <summary>
		/// Enumerates every lineup for the given operator, style and league and sends each one to
		/// Utils.AnalyzeLineup. An operator, style or league with no branch below generates nothing
		/// and never calls ThrottleTaskStatus. The budget parameter drives the UnderBudget pruning,
		/// while minBudget, lineupBlocks and the other values passed to AnalyzeLineup come from
		/// instance members. Each branch nests one loop per lineup slot. A loop that starts at the
		/// previous index plus one draws the next slot from the same list without repeats or
		/// reorderings, so one list filling k slots yields n choose k picks.
		/// </summary>
		public override void LeagueLineupGenerator ( string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult,int,int> OnTaskStatus )
		{
			// Counts analyzed lineups across whichever branch runs; it is pre-incremented, so the
			// first report carries 1.
			int statusCounter = 0;
			// String.Equals here is ordinal and case-sensitive, so "fanduel" matches neither
			// operator branch.
			if ( fantasyOperator.Equals ( "FanDuel" ) )
			{
				// Style S builds a five-player lineup from one player each in lists 1 to 3 plus
				// two flex players. This branch has no UnderBudget pruning, so every combination
				// reaches AnalyzeLineup.
				if ( gameStyle.Equals( "S" ) )
				{
					// The third argument matches how many slots each list fills in the loops
					// below: one each for lists 1 to 3, two for flex. The same match holds in
					// every branch of this method.
					List<Player> p1s = Utils.GetAutoFillPlayerList( selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					List<Player> p2s = Utils.GetAutoFillPlayerList( selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					List<Player> p3s = Utils.GetAutoFillPlayerList( selP3s, allP3s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					List<Player> pFLEXs = Utils.GetAutoFillPlayerList( selFLEXs, allFLEXs, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					// Every loop also tests cancelOptimization, so once it turns true the
					// innermost loop exits and each enclosing loop fails its own test in turn. The
					// branch then ends without another analysis.
					for ( int p1i = 0; p1i < p1s.Count && !cancelOptimization; p1i++ )
					{
						for (int p2i = 0; p2i < p2s.Count && !cancelOptimization; p2i++)
						{
							for (int p3i = 0; p3i < p3s.Count && !cancelOptimization; p3i++)
							{
								for ( int f1i = 0; f1i < pFLEXs.Count && !cancelOptimization; f1i++ ) 
								{
									// Starting at f1i + 1 picks each unordered flex pair once and
									// never the same list entry twice. Eight flex players give 8 *
									// 7 / 2 = 28 pairs.
									for ( int f2i = f1i + 1; f2i < pFLEXs.Count && !cancelOptimization; f2i++ ) 
									{
										// Players go into the array in loop order, slot lists
										// first and flex last; the other branches build their
										// arrays the same way.
										Lineup lineup = new Lineup ( new [] { p1s[p1i], p2s[p2i], p3s[p3i], pFLEXs[f1i], pFLEXs[f2i] } );
										// cancelOptimization is passed by value, so AnalyzeLineup
										// sees the flag as it stood at this call; later changes
										// are picked up by the loop tests.
										AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
										// Reports each analyzed lineup with the running count and
										// the current total from Utils.calcTotalLineupBlockSize;
										// OnTaskStatus is handed on to ThrottleTaskStatus rather
										// than called here.
										ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
									}
								}
							}
						}
					}
				}
				else
				{
					// FanDuel leagues for other styles are NBA, CBB, WNBA and TBT; any other
					// league name fails every test and generates nothing.
					if ( league.Equals ( "NBA" ) )
					{
						// NBA fills two slots from each of lists 1 to 4 and one from list 5, nine
						// players in all. With 6 players in each pair list and 3 in list 5, that
						// is 15^4 * 3 = 151,875 lineups before pruning.
						List<Player> g1s = Utils.GetAutoFillPlayerList ( selP1s, allP1s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> g2s = Utils.GetAutoFillPlayerList ( selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> f1s = Utils.GetAutoFillPlayerList ( selP3s, allP3s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> f2s = Utils.GetAutoFillPlayerList ( selP4s, allP4s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> cs = Utils.GetAutoFillPlayerList ( selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						// g1j starts at g1i + 1, so each unordered pair from list 1 appears once;
						// list 2 is paired the same way by g2i and g2j.
						for ( int g1i = 0; g1i < g1s.Count && !cancelOptimization; g1i++ ) 
						{
							for ( int g1j = g1i + 1; g1j < g1s.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int g2i = 0; g2i < g2s.Count && !cancelOptimization; g2i++ ) 
								{
									for ( int g2j = g2i + 1; g2j < g2s.Count && !cancelOptimization; g2j++ ) 
									{
										// This UnderBudget test names only players fixed by the
										// outer loops, so its result does not change while f1i
										// advances. When it fails, this loop and everything inside
										// it is skipped for the current picks. The same holds for
										// every UnderBudget test in this method.
										for ( int f1i = 0; f1i < f1s.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g1s[g1j], g2s[g2i], g2s[g2j] } ) && !cancelOptimization; f1i++ ) 
										{
											for ( int f1j = f1i + 1; f1j < f1s.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g1s[g1j], g2s[g2i], f1s[f1i] } ) && !cancelOptimization; f1j++ ) 
											{
												for ( int f2i = 0; f2i < f2s.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g1s[g1j], g2s[g2i], g2s[g2j], f1s[f1i], f1s[f1j] } ) && !cancelOptimization; f2i++ ) 
												{
													for ( int f2j = f2i + 1; f2j < f2s.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g1s[g1j], g2s[g2i], g2s[g2j], f1s[f1i], f1s[f1j], f2s[f2i] } ) && !cancelOptimization; f2j++ ) 
													{
														for ( int ci = 0; ci < cs.Count && !cancelOptimization; ci++ ) 
														{
															Lineup lineup = new Lineup ( new [] { g1s[g1i], g1s[g1j], g2s[g2i], g2s[g2j], f1s[f1i], f1s[f1j], f2s[f2i], f2s[f2j], cs[ci] } );
															AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
															ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "CBB" ) )
					{
						// CBB draws four guards from the guard list, three forwards from the
						// forward list and one flex, eight players in all.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 4, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0; g1i < gs.Count && !cancelOptimization; g1i++ ) 
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								// Starting g2i at g1j + 1 chains four increasing indexes over one
								// list, so the four guards are distinct entries and each set
								// appears once; 6 guards give 6*5*4*3/24 = 15 sets.
								for ( int g2i = g1j + 1; g2i < gs.Count && !cancelOptimization;g2i++ ) 
								{
									for ( int g2j = g2i + 1; g2j < gs.Count && !cancelOptimization; g2j++ ) 
									{
										for ( int f1i = 0; f1i < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], gs[g2j] } ) && !cancelOptimization; f1i++ )
										{
											for ( int f1j = f1i + 1; f1j < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], gs[g2j], fs[f1i] } ) && !cancelOptimization; f1j++ ) 
											{
												// f2i continues from f1j + 1, giving three
												// increasing indexes over the forward list.
												for ( int f2i = f1j + 1; f2i < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], gs[g2j], fs[f1i], fs[f1j] } ) && !cancelOptimization; f2i++ ) 
												{
													for ( int flexi = 0; flexi < fLEXs.Count && !cancelOptimization; flexi++ ) 
													{
														Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], gs[g2i], gs[g2j], fs[f1i], fs[f1j], fs[f2i], fLEXs[flexi] } );	
														AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
														ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "WNBA" ) )
					{
						// WNBA takes three players from the guard list and four from the forward
						// list, seven in all, with no flex list.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 4, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0; g1i < gs.Count && !cancelOptimization; g1i++ )
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int g2i = g1j + 1; g2i < gs.Count && !cancelOptimization; g2i++ ) 
								{
									// This forward loop has no UnderBudget test; the first budget
									// check comes one level deeper, once a forward has been
									// picked.
									for ( int f1i = 0; f1i < fs.Count && !cancelOptimization; f1i++ ) 
									{
										for ( int f1j = f1i + 1; f1j < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i] } ) && !cancelOptimization; f1j++ ) 
										{
											for ( int f2i = f1j + 1; f2i < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i], fs[f1j] } ) && !cancelOptimization; f2i++ ) 
											{
												// f2j starts at f2i + 1, so the four forwards are
												// four increasing indexes into the same list.
												for ( int f2j = f2i + 1; f2j < fs.Count && !cancelOptimization; f2j++ ) 
												{
													Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i], fs[f1j], fs[f2i], fs[f2j] } );
													AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
													ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
												}
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "TBT" ) )
					{
						// TBT takes two each from the guard, forward and flex lists, six players.
						// Budget is tested once, before the flex pair is chosen.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0;g1i <gs.Count && !cancelOptimization;g1i++ ) 
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int f1i = 0; f1i < fs.Count && !cancelOptimization; f1i++ ) 
								{
									for ( int f1j = f1i + 1; f1j < fs.Count && !cancelOptimization; f1j++ ) 
									{
										for ( int flexi = 0; flexi < fLEXs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], fs[f1i], fs[f1j] } ) && !cancelOptimization; flexi++ ) 
										{
											for ( int flexj = flexi + 1; flexj < fLEXs.Count && !cancelOptimization; flexj++ ) 
											{
												Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], fs[f1i], fs[f1j], fLEXs[flexi], fLEXs[flexj] } );
												AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
												ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
											}
										}
									}
								}
							}
						}
					}
				}
			}
			else if ( fantasyOperator.Equals ( "DraftKings" ) )
			{
				// DraftKings style S takes one player from list 1 and five from the flex list, six
				// players in all.
				if ( gameStyle.Equals ( "S" ) )
				{
					List<Player> p1s = Utils.GetAutoFillPlayerList ( selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					List<Player> pFLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
					for (int p1i = 0; p1i < p1s.Count && !cancelOptimization; p1i++) 
					{
						// The five flex indexes strictly increase, so eight flex players give
						// 8*7*6*5*4/120 = 56 sets for each list-1 player.
						for (int f1i = 0; f1i < pFLEXs.Count && !cancelOptimization; f1i++) 
						{
							for (int f2i = f1i + 1; f2i < pFLEXs.Count && !cancelOptimization; f2i++) 
							{
								for (int f3i = f2i + 1;f3i <pFLEXs.Count &&!cancelOptimization;f3i++) 
								{
									// Budget is tested only once the list-1 player and three flex
									// players are chosen.
									for (int f4i = f3i + 1; f4i < pFLEXs.Count && Lineup.UnderBudget ( budget, new [] { p1s[p1i], pFLEXs[f1i], pFLEXs[f2i], pFLEXs[f3i] } ) && !cancelOptimization; f4i++) 
									{
										for ( int f5i = f4i + 1; f5i < pFLEXs.Count && !cancelOptimization; f5i++ ) 
										{
											Lineup lineup = new Lineup ( new [] { p1s[p1i], pFLEXs[f1i], pFLEXs[f2i], pFLEXs[f3i], pFLEXs[f4i], pFLEXs[f5i] } );
											AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
											ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// DraftKings leagues for other styles are EL, NBA and TBT (sharing one
					// branch), CBB and WNBA; others generate nothing.
					if ( league.Equals ( "EL" ) )
					{
						// EL takes two guards, three forwards and one flex, six players, with one
						// budget test after four picks.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for (int g1i = 0;g1i <gs.Count && !cancelOptimization;g1i++)
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int f1i = 0; f1i < fs.Count && !cancelOptimization; f1i++ ) 
								{
									for ( int f2i = f1i + 1; f2i < fs.Count && !cancelOptimization; f2i++ ) 
									{
										for (int f3i = f2i + 1;f3i <fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], fs[f1i],fs[f2i] } ) && !cancelOptimization;f3i++ )
										{
											for ( int flexi = 0; flexi < fLEXs.Count && !cancelOptimization; flexi++ ) 
											{
												Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], fs[f1i], fs[f2i], fs[f3i], fLEXs[flexi] } );
												AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
												ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "NBA" ) || league.Equals ( "TBT" ) )
					{
						// NBA and TBT fill eight single slots, each from its own list: lists 1 to
						// 5, then the guard, forward and flex lists, one player each.
						List<Player> g1s = Utils.GetAutoFillPlayerList ( selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> g2s = Utils.GetAutoFillPlayerList ( selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> f1s = Utils.GetAutoFillPlayerList ( selP3s, allP3s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> f2s = Utils.GetAutoFillPlayerList ( selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> cs = Utils.GetAutoFillPlayerList ( selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );	
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0; g1i < g1s.Count && !cancelOptimization; g1i++) 
						{
							for ( int g2i = 0; g2i < g2s.Count && !cancelOptimization; g2i++ ) 
							{
								for ( int f1i = 0; f1i < f1s.Count && !cancelOptimization; f1i++ ) 
								{
									for ( int f2i = 0; f2i < f2s.Count && !cancelOptimization; f2i++ ) 
									{
										// Budget is tested on the growing partial lineup at three
										// depths: after four players, after the fifth and after
										// the sixth.
										for ( int ci = 0; ci < cs.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g2s[g2i], f1s[f1i], f2s[f2i] } ) && !cancelOptimization; ci++ ) 
										{
											for ( int gi = 0; gi < gs.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g2s[g2i], f1s[f1i], f2s[f2i], cs[ci] } ) && !cancelOptimization; gi++ ) 
											{
												for ( int fi = 0; fi < fs.Count && Lineup.UnderBudget ( budget, new [] { g1s[g1i], g2s[g2i], f1s[f1i], f2s[f2i], cs[ci], gs[gi] } ) && !cancelOptimization; fi++ ) 
												{
													for ( int flexi = 0; flexi < fLEXs.Count && !cancelOptimization; flexi++ ) 
													{
														Lineup lineup = new Lineup ( new [] { g1s[g1i], g2s[g2i], f1s[f1i], f2s[f2i], cs[ci], gs[gi], fs[fi], fLEXs[flexi] } );
														AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
														ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "CBB" ) )
					{
						// CBB takes three guards, three forwards and two flex players, eight in
						// all.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0; g1i < gs.Count && !cancelOptimization; g1i++ ) 
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int g2i = g1j + 1; g2i < gs.Count && !cancelOptimization; g2i++ ) 
								{
									for ( int f1i = 0; f1i < fs.Count && !cancelOptimization; f1i++ ) 
									{
										for ( int f1j = f1i + 1; f1j < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i] } ) && !cancelOptimization; f1j++ ) 
										{
											for ( int f2i = f1j + 1; f2i < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i],fs[f1j] } ) && !cancelOptimization; f2i++ ) 
											{
												// Budget is tested here on four, five and six
												// players, before each of the three deeper loops.
												for ( int flexi = 0; flexi < fLEXs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i], fs[f1j], fs[f2i] } ) && !cancelOptimization; flexi++ ) 
												{
													for ( int flexj = flexi + 1; flexj < fLEXs.Count && !cancelOptimization; flexj++ ) 
													{
														Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], gs[g2i], fs[f1i], fs[f1j], fs[f2i], fLEXs[flexi], fLEXs[flexj] } );
														AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
														ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else if ( league.Equals ( "WNBA" ) )
					{
						// WNBA has the same shape as EL: two guards, three forwards and one flex,
						// with one budget test after four picks.
						List<Player> gs = Utils.GetAutoFillPlayerList ( selP6s, allP6s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fs = Utils.GetAutoFillPlayerList ( selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						List<Player> fLEXs = Utils.GetAutoFillPlayerList ( selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount );
						for ( int g1i = 0; g1i < gs.Count && !cancelOptimization; g1i++ ) 
						{
							for ( int g1j = g1i + 1; g1j < gs.Count && !cancelOptimization; g1j++ ) 
							{
								for ( int f1i = 0; f1i < fs.Count && !cancelOptimization; f1i++ ) 
								{
									for ( int f1j = f1i + 1; f1j < fs.Count && !cancelOptimization; f1j++ ) 
									{
										for ( int f2i = f1j + 1; f2i < fs.Count && Lineup.UnderBudget ( budget, new [] { gs[g1i], gs[g1j], fs[f1i], fs[f1j]} ) && !cancelOptimization; f2i++ ) 
										{
											for ( int flexi = 0; flexi < fLEXs.Count && !cancelOptimization; flexi++ ) 
											{
												Lineup lineup = new Lineup ( new [] { gs[g1i], gs[g1j], fs[f1i], fs[f1j], fs[f2i], fLEXs[flexi] } );
												AnalyzeLineupResult result = Utils.AnalyzeLineup ( this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable );
												ThrottleTaskStatus ( result, ++statusCounter, Utils.calcTotalLineupBlockSize(lineupBlocks,currentLineupBlockCount), OnTaskStatus );
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a position label, after Utils.StripPosition, to the selected or full candidate list
		/// for that slot group; callers must handle a null return. The match is exact and
		/// case-sensitive; for example, a label that strips to "G" with selected true returns
		/// selP6s.
		/// </summary>
		public override List<Player> getPlayerList ( string position, bool selected )
		{
			string positionStripped = Utils.StripPosition ( position );
			if ( positionStripped != null )
			{
				switch ( positionStripped )
				{
				// MVP and CPT share list 1 with PG. Both S branches draw their first slot from
				// list 1, and FanDuel's S branch also uses lists 2 and 3, which STAR and PRO
				// reach.
				case "PG":
				case "MVP":
				case "CPT":
					if (selected)
						return selP1s;
					else
						return allP1s;
				case "SG":
				case "STAR":
					if (selected)
						return selP2s;
					else
						return allP2s;
				case "SF":
				case "PRO":
					if (selected)
						return selP3s;
					else
						return allP3s;
				case "PF":
					if (selected)
						return selP4s;
					else
						return allP4s;
				case "C":
					if (selected)
						return selP5s;
					else
						return allP5s;
				// G and F feed lists 6 and 7, which every branch for other styles except FanDuel
				// NBA draws from.
				case "G":
					if (selected)
						return selP6s;
					else
						return allP6s;
				case "F":
					if (selected)
						return selP7s;
					else
						return allP7s;
				// Both spellings reach the flex lists because the switch compares
				// case-sensitively.
				case "Util":
				case "UTIL":
					if (selected)
						return selFLEXs;
					else
						return allFLEXs;
				}
			}
			// Reached when StripPosition returns null or no case matches the stripped label.
			return null;
		}

		/// <summary>
		/// Style S goes straight to Sport.validateLineup; other styles get only the checks below,
		/// not the base ones. DraftKings rejects a team whose GetNumGames is under 2 for NBA, TBT,
		/// WNBA and CBB and accepts anything for other leagues. FanDuel applies three limits
		/// regardless of league, and any other operator is accepted.
		/// </summary>
		public override bool validateLineup(string fantasyOperator, string gameStyle , string lineupPositions, Teams team, Lineup lineup)
		{
			if ( gameStyle.Equals ( "S" ) )
			{
				return base.validateLineup ( fantasyOperator, gameStyle, lineupPositions, team, lineup );
			}

			if ( fantasyOperator.Equals ( "DraftKings" ) )
			{
				// The league comes from the inherited leagueName field, not a parameter. All three
				// branches apply the same game-count rule, and a league outside them, such as EL,
				// skips it.
				if ( leagueName.Equals ( "NBA" ) || ( leagueName.Equals ( "TBT" ) ) )
				{
					if ( team.GetNumGames () < 2 )
						return false;
				}
				else if ( leagueName.Equals ( "WNBA" ) )
				{
					if ( team.GetNumGames () < 2 )
						return false;
				}
				else if ( leagueName.Equals ( "CBB" ) )
				{
					if ( team.GetNumGames () < 2 )
						return false;
				}
			}
			else if ( fantasyOperator.Equals ( "FanDuel" ) )
			{
				// Tests run in order and the first failure returns false: more than 4 for
				// GetMaxTeamPlayerCount, fewer than 2 games, or a GetCount under 3. For example, a
				// max count of 5 fails at once, while 4 passes this first test.
				if ( team.GetMaxTeamPlayerCount () > 4 )
					return false;
				if ( team.GetNumGames () < 2 )
					return false;
				if ( team.GetCount () < 3 )
					return false;
			}
			// Reached by every case that no check rejected, including unrecognized operators.
			return true;
		}
	}
}
