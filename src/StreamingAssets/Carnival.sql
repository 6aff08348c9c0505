-- Carnival.db as it ships: every table of src/jalriNor/Excel and its rows, run once when the
-- database is first created. Rows are read by position, so each table lists them in order.

CREATE TABLE "Prop" ("id" TEXT PRIMARY KEY, "name" TEXT, "iconName" TEXT, "introduce" TEXT, "price" INTEGER);
CREATE TABLE "GameIntroduce" ("id" TEXT PRIMARY KEY, "introduce" TEXT);
CREATE TABLE "Shop" ("id" TEXT PRIMARY KEY, "icon" TEXT, "num" INTEGER, "price" REAL);
CREATE TABLE "LimitTimeOffer" ("id" TEXT PRIMARY KEY, "good_id" TEXT, "good_count" REAL, "good_icon" TEXT);
CREATE TABLE "DaliyReward" ("id" TEXT PRIMARY KEY, "reward_id" TEXT, "reward_num" INTEGER);
CREATE TABLE "SlotReward" ("id" TEXT PRIMARY KEY, "reward" TEXT, "iconIndex" TEXT, "icon" TEXT);
CREATE TABLE "AchievementInfo" ("id" TEXT PRIMARY KEY, "group_id" TEXT, "name" TEXT, "description" TEXT, "icon" TEXT, "condition" TEXT, "reward_id" TEXT, "reward_count" INTEGER, "reward_icon" TEXT, "reward_receive" INTEGER, "complete" INTEGER);
CREATE TABLE "BasketballMachine" ("level" INTEGER PRIMARY KEY, "levelTime" REAL, "frameNum" INTEGER, "score" TEXT, "position" TEXT, "oribit" INTEGER, "speedRatio" REAL, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "ClickDuck" ("level" INTEGER PRIMARY KEY, "levelTime" REAL, "levelInfo" TEXT, "startSpeed" REAL, "bulletCount" INTEGER, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "DartBalloon" ("level" INTEGER PRIMARY KEY, "Mode" INTEGER, "Orbit" INTEGER, "BalloonRatio" TEXT, "OrbitRatio" REAL, "PlatePosition" TEXT, "PlateType" TEXT, "PlateOrbit" TEXT, "PlateOrbitSpeed" TEXT, "Offset" TEXT, "TargetSpeed" TEXT, "BalloonType" TEXT, "BalloonScaling" TEXT, "levelTime" REAL, "dartCount" INTEGER, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "FrogLeap" ("level" INTEGER PRIMARY KEY, "levelTime" REAL, "startDirection" TEXT, "loaderRatio" TEXT, "missielRatio" TEXT, "speedRatio" REAL, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "GoingNut" ("level" INTEGER PRIMARY KEY, "levelTime" REAL, "levelHeart" INTEGER, "Species" TEXT, "NutRatio" TEXT, "SpecialNutRatio" TEXT, "AppearTime" TEXT, "Speed" REAL, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "SkeeBall" ("level" INTEGER PRIMARY KEY, "ticket" INTEGER, "targetScore" INTEGER);
CREATE TABLE "ToyMachine" ("level" INTEGER PRIMARY KEY, "pawTicket" INTEGER, "toys" TEXT, "ticket" INTEGER, "targetToys" TEXT);
CREATE TABLE "CoinPusher" ("level" INTEGER PRIMARY KEY, "ticket" INTEGER, "exp" INTEGER);
CREATE TABLE "CoinPusherSave" ("id" INTEGER PRIMARY KEY, "name" TEXT, "position" TEXT, "rotation" TEXT, "scale" TEXT);

INSERT INTO "Prop" VALUES
('Basketball-1', 'Color ball', 'prop_colorball', 'The colour ball scores double.', 150),
('Basketball-2', 'Freeze', 'prop_freeze', 'Stops the clock for 10 seconds.', 200),
('Shoot Gallery-1', 'Bullets', 'prop_bullet', 'Adds 10 bullets.', 150),
('Shoot Gallery-2', 'Freeze', 'prop_freeze', 'Stops the clock for 10 seconds.', 200),
('Balloon Darts-1', 'Extra darts', 'prop_extradarts', 'Adds more darts.', 150),
('Balloon Darts-2', 'Burst dart', 'prop_burstdart', 'A dart that bursts every balloon it passes.', 250),
('Frog Leap-1', 'Gold hand', 'prop_goldhand', 'Doubles every score for 8 seconds.', 200),
('Frog Leap-2', 'Freeze', 'prop_freeze', 'Stops the clock for 10 seconds.', 200),
('Going Nuts-1', 'Heart', 'prop_heart', 'Adds a heart.', 150),
('Going Nuts-2', 'Freeze', 'prop_freeze', 'Stops the clock for 10 seconds.', 200),
('Doll Catcher-1', 'Extra claw', 'prop_extraclaw', 'Adds 3 claws.', 200),
('Doll Catcher-2', 'Extra doll', 'prop_extradoll', 'Adds 3 toys to the machine.', 250),
('Coin Pusher-1', 'Extra coins', 'prop_extracoins', 'Adds 20 coins.', 150),
('Coin Pusher-2', 'Wall', 'prop_wall', 'Raises the side walls for 10 seconds.', 200),
('Roller Ball-1', 'Extra ball', 'prop_extraball', 'Adds 3 balls.', 150),
('Roller Ball-2', 'Bonus ball', 'prop_bonusball', 'Raises the bonus.', 200);


-- Shop
INSERT INTO "Shop" VALUES
('0', 'Tickets_1', 100, 1.99),
('1', 'Tickets_2', 300, 4.99),
('2', 'Tickets_3', 700, 9.99),
('3', 'Tickets_4', 1600, 19.99),
('4', 'Tickets_5', 4500, 49.99);


-- LimitTimeOffer
INSERT INTO "LimitTimeOffer" VALUES
('0', 'All games unlocked, 2000 tickets and 5 freezes!', 4.99, ''),
('1', 'tickets', 2000, 'Tickets'),
('2', 'frozenTime', 5, 'prop_freeze');


-- DaliyReward
INSERT INTO "DaliyReward" VALUES
('1', 'tickets', 20),
('2', 'tickets', 30),
('3', 'tickets', 40),
('4', 'tickets', 50),
('5', 'tickets', 60),
('6', 'tickets', 80),
('7', 'tickets', 100);


-- AchievementInfo
INSERT INTO "AchievementInfo" VALUES
('BM_1', 'Basketball', 'Hoop Star', 'Score 100 in one Basketball game', 'achievement_bm', 'BM_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('BM_2', 'Basketball', 'Hoop Master', 'Score 1000 in all Basketball games', 'achievement_bm', 'BM_addup_score>=1000', 'BM_bouquet', 2, 'prop_colorball', 0, 0),
('CD_1', 'Shoot Gallery', 'Sharp Shooter', 'Score 100 in one Shoot Gallery game', 'achievement_cd', 'CD_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('CD_2', 'Shoot Gallery', 'Duck Hunter', 'Score 1000 in all Shoot Gallery games', 'achievement_cd', 'CD_addup_score>=1000', 'CD_bullet', 2, 'prop_bullet', 0, 0),
('BD_1', 'Balloon Darts', 'Balloon Popper', 'Score 100 in one Balloon Darts game', 'achievement_bd', 'BD_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('BD_2', 'Balloon Darts', 'Dart Master', 'Score 1000 in all Balloon Darts games', 'achievement_bd', 'BD_addup_score>=1000', 'BD_1Dart', 2, 'prop_extradarts', 0, 0),
('FL_1', 'Frog Leap', 'High Jumper', 'Score 100 in one Frog Leap game', 'achievement_fl', 'FL_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('FL_2', 'Frog Leap', 'Ship Sinker', 'Sink 20 ships in Frog Leap', 'achievement_fl', 'FL_ships>=20', 'FL_goldFinger', 2, 'prop_goldhand', 0, 0),
('GN_1', 'Going Nuts', 'Nut Catcher', 'Score 100 in one Going Nuts game', 'achievement_gn', 'GN_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('GN_2', 'Going Nuts', 'Nut Collector', 'Score 1000 in all Going Nuts games', 'achievement_gn', 'GN_addup_score>=1000', 'GN_2score', 2, 'prop_heart', 0, 0),
('TM_1', 'Doll Catcher', 'Claw Expert', 'Reach level 5 in Doll Catcher', 'achievement_tm', 'TM_highest_level>=5', 'tickets', 50, 'Tickets', 0, 0),
('TM_2', 'Doll Catcher', 'Cat Lover', 'Catch 10 cats in Doll Catcher', 'achievement_tm', 'TM_addup_cat>=10', 'TM_pawTicket', 2, 'prop_extraclaw', 0, 0),
('CP_1', 'Coin Pusher', 'Coin Pusher', 'Reach level 5 in Coin Pusher', 'achievement_cp', 'CP_userLevel>=5', 'tickets', 50, 'Tickets', 0, 0),
('CP_2', 'Coin Pusher', 'Coin Hoarder', 'Hold 500 coins in Coin Pusher', 'achievement_cp', 'CP_userCoin>=500', 'CP_wall', 2, 'prop_wall', 0, 0),
('SB_1', 'Roller Ball', 'Roller', 'Score 100 in one Roller Ball game', 'achievement_sb', 'SB_highest_score>=100', 'tickets', 50, 'Tickets', 0, 0),
('SB_2', 'Roller Ball', 'Roller Master', 'Score 1000 in all Roller Ball games', 'achievement_sb', 'SB_addup_score>=1000', 'SB_1Ball', 2, 'prop_extraball', 0, 0);


-- GameIntroduce
INSERT INTO "GameIntroduce" VALUES
('Basketball', 'Shoot the balls into the moving hoops before time runs out.'),
('Shoot Gallery', 'Tap the ducks to shoot them; mind your bullets.'),
('Balloon Darts', 'Throw darts to burst the balloons.'),
('Frog Leap', 'Launch the frogs onto the leaves and into the nests.'),
('Going Nuts', 'Catch the falling nuts in the basket and dodge the bombs.'),
('Doll Catcher', 'Steer the claw and grab the toys.'),
('Coin Pusher', 'Drop coins to push the others over the edge.'),
('Roller Ball', 'Roll the balls up the ramp into the scoring rings.');


-- SlotReward
INSERT INTO "SlotReward" VALUES
('1', 'tickets-100', '0_0', 'Tickets'),
('2', 'tickets-500', '1_0', 'Tickets'),
('3', 'frozenTime-1', '2_0', 'prop_freeze'),
('4', 'BM_bouquet-1', '3_0', 'prop_colorball'),
('5', 'CD_bullet-1', '0_1', 'prop_bullet'),
('6', 'BD_1Dart-1', '1_1', 'prop_extradarts'),
('7', 'FL_goldFinger-1', '2_1', 'prop_goldhand'),
('8', 'GN_2score-1', '3_1', 'prop_heart'),
('9', 'TM_pawTicket-1', '0_2', 'prop_extraclaw'),
('10', 'tickets-1000', '1_2', 'Tickets');


-- DartBalloon
INSERT INTO "DartBalloon" VALUES
(1, 1, 0, '', 1, '1,2', '0,1', '1,3', '1,1', '0,1.5', '', '1_2_3,0_1_2_3', '0_0_0,1_1_1_1', 30, 10, 20, 10),
(2, 1, 0, '', 1, '1,2', '1,0', '2,4', '1.5,1', '0,1', '', '2_2_3,0_1_3', '0_1_0,0_0_0', 30, 10, 30, 15);


-- BasketballMachine
INSERT INTO "BasketballMachine" VALUES
(1, 30, 1, '2', '0_0_0', 0, 1, 20, 10),
(2, 30, 2, '1_3', '-1_0_0,1_0_0', 3, 1.5, 30, 15);


-- CoinPusher (CoinPusherSave ships empty)
INSERT INTO "CoinPusher" VALUES
(1, 10, 20),
(2, 15, 50),
(3, 20, 100),
(4, 25, 150),
(5, 30, 200),
(6, 35, 300),
(7, 40, 400),
(8, 45, 500),
(9, 50, 600),
(10, 55, 800),
(11, 60, 1000),
(12, 65, 1200),
(13, 70, 1500),
(14, 75, 1800),
(15, 80, 2100),
(16, 85, 2500),
(17, 90, 3000),
(18, 95, 3500),
(19, 100, 4000),
(20, 105, 5000);


-- ToyMachine
INSERT INTO "ToyMachine" VALUES
(1, 5, '0_1_2_3_0_1_2_3_0_1_2_3_4_5_6', 20, '0,2'),
(2, 6, '4_5_6_7_4_5_6_7_0_1_2_3_4_5_6', 30, '8,3'),
(3, 6, '0_1_2_3_4_5_6_7_0_1', 40, '1,2');


-- FrogLeap
INSERT INTO "FrogLeap" VALUES
(1, 60, '0_1_0', '40_30', '40_30', 2, 20, 50),
(2, 60, '1_0_1', '35_35', '35_35', 2.5, 30, 80);


-- GoingNut
INSERT INTO "GoingNut" VALUES
(1, 60, 3, '0_1_2', '50_30', '30_30_20', '40_20', 2, 20, 300),
(2, 60, 3, '0_1_2_3', '40_40', '35_30_20', '45_30_15', 3, 30, 500);


-- SkeeBall
INSERT INTO "SkeeBall" VALUES
(1, 20, 100),
(2, 30, 150);


-- ClickDuck
INSERT INTO "ClickDuck" VALUES
(1, 30, '90_1_2_2|-90_2_2_1|90_3_2_0,-90_2_3_2|90_1_2_1|-90_3_1_0', 1, 20, 20, 50),
(2, 30, '90_1_3_2|-90_2_2_1|90_3_2_0,-90_2_3_2|90_1_3_1|-90_3_2_0', 1.5, 20, 30, 80);
