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


-- LimitTimeOffer


-- DaliyReward


-- AchievementInfo


-- GameIntroduce


-- SlotReward


-- DartBalloon
INSERT INTO "DartBalloon" VALUES
(1, 1, 0, '', 1, '1,2', '0,1', '1,3', '1,1', '0,1.5', '', '1_2_3,0_1_2_3', '0_0_0,1_1_1_1', 30, 10, 20, 10),
(2, 1, 0, '', 1, '1,2', '1,0', '2,4', '1.5,1', '0,1', '', '2_2_3,0_1_3', '0_1_0,0_0_0', 30, 10, 30, 15);


-- BasketballMachine
INSERT INTO "BasketballMachine" VALUES
(1, 30, 1, '2', '0_0_0', 0, 1, 20, 10),
(2, 30, 2, '2_3', '-1_0_0,1_0_0', 1, 1.5, 30, 15);


-- CoinPusher (CoinPusherSave ships empty)


-- ToyMachine


-- FrogLeap


-- GoingNut


-- SkeeBall


-- ClickDuck
