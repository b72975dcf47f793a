CREATE TABLE Users (userId INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, email TEXT UNIQUE, phone TEXT, address TEXT, password TEXT);
CREATE TABLE newTours (Id INTEGER PRIMARY KEY AUTOINCREMENT, place TEXT, noOfDays TEXT, date TEXT, budget TEXT, imageName TEXT);
CREATE TABLE PreviousTours (Id INTEGER PRIMARY KEY AUTOINCREMENT, place TEXT, budget TEXT, date TEXT, imageName TEXT, noOfdays TEXT);
CREATE TABLE Feedbacks (Id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, email TEXT, message TEXT);
.parameter set @name "'Admin'"
.parameter set @email "'admin@tours.example'"
.parameter set @phone "'0300 1234567'"
.parameter set @address "'FenleTix office'"
.parameter set @password "'tours2026'"
INSERT INTO Users (name, email, phone, address, password) VALUES (@name, @email, @phone, @address, @password);
